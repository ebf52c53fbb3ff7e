using System;
using System.Windows.Forms;
using Seagull.XpoDataAccess;

namespace Seagull.BtSystem.DevExpressUtil
{
    /// <summary>
    /// Fills an IPopulateClient's grid: Execute runs pre-populate, the filter, the data source
    /// load, the grid binding and post-populate; Refresh reloads the rows between the client's
    /// pre- and post-refresh callbacks.
    /// A change of database connection clears the grid and populates it again.
    /// </summary>
    public class GridPopulatorEngine
    {
        private readonly IPopulateClient m_client;
        private bool m_running;

        public GridPopulatorEngine(IPopulateClient client)
        {
            m_client = client;
            XpoDatabaseConnection.Instance.OnBeforeDisconnect += new DatabaseConnectionDelegate(OnBeforeDisconnect);
            XpoDatabaseConnection.Instance.OnConnectionChanged += new DatabaseConnectionDelegate(OnConnectionChanged);
        }

        private void OnBeforeDisconnect()
        {
            OnUiThread(new MethodInvoker(m_client.OnBeforeDisconnect));
        }

        private void OnConnectionChanged()
        {
            OnUiThread(new MethodInvoker(Repopulate));
        }

        private void Repopulate()
        {
            m_client.OnConnectionChanged();
            Execute();
        }

        private void OnUiThread(MethodInvoker action)
        {
            try
            {
                Control grid = m_client.TargetGrid;
                if (grid != null && grid.IsHandleCreated && grid.InvokeRequired)
                    grid.Invoke(action);
                else
                    action();
            }
            catch { }
        }

        /// <summary>Populates the client's grid; a call made while one runs is ignored.</summary>
        public void Execute()
        {
            if (m_running)
                return;
            m_running = true;
            bool success = false;
            try
            {
                m_client.OnPrePopulate();
                m_client.UpdateFiltering();
                success = m_client.LoadDataSource();
                if (success && m_client.IsPopulatedAsync)
                    m_client.OnPostAsyncLoadData();
                success = success && m_client.SetDataSource(m_client.TargetGrid);
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                m_running = false;
            }
            DxGridUtility.SetGridRetrievingSync(m_client.TargetGrid, false);
            m_client.OnPostPopulate(success);
        }

        /// <summary>Reloads the grid's rows with the current filter; skipped while populating or refreshing.</summary>
        public void Refresh()
        {
            if (m_running || m_client.IsPopulating || m_client.IsRefreshing || !m_client.OnPreRefresh())
                return;
            m_client.IsRefreshing = true;
            try
            {
                m_client.UpdateFiltering();
                if (m_client.LoadDataSource())
                    m_client.SetDataSource(m_client.TargetGrid);
            }
            catch (Exception) { }
            finally
            {
                m_client.IsRefreshing = false;
            }
            m_client.OnPostRefresh();
        }
    }
}
