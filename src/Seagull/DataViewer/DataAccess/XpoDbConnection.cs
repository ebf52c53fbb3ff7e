using System;
using System.Windows.Forms;

using Seagull.BtSystem;
using Seagull.BtSystem.Client;

namespace Seagull.DataViewer.DataAccess {
    /// <summary>
    /// These delegates are the callback signatures for XpoDbConnection events. The second one
    /// carries the exception that occurred.
    /// </summary>
    public delegate void DelegateXpoDbConnection(XpoDbConnection sender);
    public delegate void DelegateXpoDbConnectionException(XpoDbConnection sender, Exception exc);
}

namespace Seagull.DataViewer.DataAccess {
    /// <summary>
    /// The viewer's System Database connection as its data classes see it: a failed query is
    /// reported here, and the host shows it through ExceptionRaised.
    /// </summary>
    public class XpoDbConnection {
        private static readonly XpoDbConnection m_instance = new XpoDbConnection();

        public static XpoDbConnection Instance {
            get { return m_instance; }
        }

        public event DelegateXpoDbConnectionException ExceptionRaised;

        public void HandleException(Exception exc) {
            DelegateXpoDbConnectionException handler = ExceptionRaised;
            if (handler != null)
                handler(this, exc);
            else
                System.Diagnostics.Trace.TraceError("Database error: " + exc.Message);
        }
    }
}
