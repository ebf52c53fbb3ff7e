/*
 * Hosts one plugin's main, detail and preview controls in a tab and keeps each side pane's shown,
 * hidden or folded state and its size, stored per plugin under the current user's registry. The
 * constructor docks the main control and builds a Pane for the detail and preview controls. The
 * public show and hide methods all go through SetStates, which changes one or both panes and then
 * raises OnPanesChanged so the host can refresh. LoadState and SaveState read and write each
 * pane's values under StateKeyPath, and every Pane lays itself out again through Apply whenever
 * its state, fold or extent changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraEditors;

namespace Seagull.DataViewer
{
    /// <summary>
    /// The control one tab holds for a plugin: its MainControl fills it, its DetailControl sits in
    /// a pane on the right and its PreviewControl in a pane at the bottom, each pane captioned
    /// with the plugin's DetailsName or PreviewName. A pane is visible, hidden, or auto-hidden
    /// (folded to its caption, which unfolds it on a click).
    /// </summary>
    public class PluginControl : XtraUserControl
    {
        /// <summary>
        /// Hidden removes the pane and its splitter. AutoHide keeps only the caption strip until
        /// the caption is clicked.
        /// </summary>
        private enum PaneState { Visible, Hidden, AutoHide }

        /// <summary>
        /// Starting sizes in pixels: a width for the right-hand detail pane and a height for the
        /// bottom preview. A pane keeps its current size when LoadState finds nothing saved.
        /// </summary>
        private const int DefaultDetailWidth = 250;
        private const int DefaultPreviewHeight = 200;

        private readonly IViewerPlugin m_plugin;
        private readonly Pane m_detail;
        private readonly Pane m_preview;

        public event DelegateUpdate OnPanesChanged;

        public PluginControl(IViewerPlugin plugin)
        {
            m_plugin = plugin;
            // Gives the plugin a reference back to the control that hosts it.
            plugin.MyPluginControl = this;
            Dock = DockStyle.Fill;
            if (plugin.MainControl != null)
            {
                plugin.MainControl.Dock = DockStyle.Fill;
                Controls.Add(plugin.MainControl);
            }
            // Docked from the last added: the preview takes the full width at the bottom, the
            // detail pane the right of what is left, and the main control the rest.
            m_detail = new Pane(this, plugin.DetailControl, DockStyle.Right, DefaultDetailWidth);
            m_preview = new Pane(this, plugin.PreviewControl, DockStyle.Bottom, DefaultPreviewHeight);
            // Public so the captions can be set again when the plugin's names change.
            UpdatePanelNames();
        }

        public IViewerPlugin Plugin
        {
            get { return m_plugin; }
        }

        private string StateKeyPath
        {
            // Uses the plugin's RegistryKey, or its Name when RegistryKey is null or empty, as the
            // subkey under the viewer's path.
            get { return Viewer.RegistryPath + @"\" + (String.IsNullOrEmpty(m_plugin.RegistryKey) ? m_plugin.Name : m_plugin.RegistryKey); }
        }

        #region Panes

        /// <summary>
        /// Enabled is false when the plugin gave no control for that pane. Visible is false then
        /// and when the pane is Hidden, but it stays true while the pane is auto-hidden, even when
        /// folded.
        /// </summary>
        public bool PreviewEnabled { get { return m_preview.Enabled; } }
        public bool PreviewVisible { get { return m_preview.Shown; } }
        public bool DetailEnabled { get { return m_detail.Enabled; } }
        public bool DetailVisible { get { return m_detail.Shown; } }

        public void UpdatePanelNames()
        {
            m_detail.Caption = m_plugin.DetailsName;
            m_preview.Caption = m_plugin.PreviewName;
        }

        public void SetPreviewVisible(bool visible)
        {
            // A null argument leaves the detail pane's state as it is.
            SetStates(visible ? PaneState.Visible : PaneState.Hidden, null);
        }

        public void SetDetailVisible(bool visible)
        {
            SetStates(null, visible ? PaneState.Visible : PaneState.Hidden);
        }

        public void ShowAll()
        {
            SetStates(PaneState.Visible, PaneState.Visible);
        }

        public void ShowAllWithAutoHide()
        {
            SetStates(PaneState.AutoHide, PaneState.AutoHide);
        }

        public void HideAll()
        {
            SetStates(PaneState.Hidden, PaneState.Hidden);
        }

        /// <summary>
        /// Scales the panes by the change of the host's size, e.g. 1.5f when it grew by half.
        /// </summary>
        public void RestoreLayout(float widthChange, float heightChange)
        {
            // Extent truncates and keeps at least the caption height, then lays the pane out
            // again. For example, 250 * 1.5f gives 375, and 250 * 0.05f gives 12, which is raised
            // to 20.
            m_detail.Extent = (int)(m_detail.Extent * widthChange);
            m_preview.Extent = (int)(m_preview.Extent * heightChange);
        }

        /// <summary>
        /// Both panes are updated before the event fires. The event fires even when the new states
        /// equal the old ones.
        /// </summary>
        private void SetStates(PaneState? preview, PaneState? detail)
        {
            if (preview.HasValue)
                m_preview.State = preview.Value;
            if (detail.HasValue)
                m_detail.State = detail.Value;
            if (OnPanesChanged != null)
                OnPanesChanged();
        }

        #endregion

        #region State

        public void Populate()
        {
            m_plugin.Populate();
        }

        /// <summary>
        /// Reads the panes' states and sizes from the plugin's key, or takes the defaults (both
        /// shown) when fromDefault is set or nothing was saved; then the plugin loads its own.
        /// </summary>
        public void LoadState(bool fromDefault)
        {
            // With fromDefault the registry is not read, so each pane falls back to Visible and
            // keeps its current extent.
            RegistryKey key = fromDefault ? null : Registry.CurrentUser.OpenSubKey(StateKeyPath);
            try
            {
                m_detail.Load(key, "Detail");
                m_preview.Load(key, "Preview");
            }
            finally
            {
                // The key is closed before the plugin loads its own state.
                if (key != null)
                    key.Close();
            }
            m_plugin.LoadState();
            if (OnPanesChanged != null)
                OnPanesChanged();
        }

        public void SaveState()
        {
            // CreateSubKey opens the key when it exists and creates it otherwise.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(StateKeyPath);
            // Write errors are swallowed, so a failed save can leave the old values or only the
            // detail pane's new ones.
            try
            {
                m_detail.Save(key, "Detail");
                m_preview.Save(key, "Preview");
            }
            catch
            {
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        #endregion

        /// <summary>A captioned pane docked to one side, with a splitter to size it.</summary>
        private class Pane
        {
            private readonly Panel m_panel = new Panel();
            private readonly Label m_caption = new Label();
            private readonly Splitter m_splitter = new Splitter();
            /// <summary>
            /// True only when the pane was given content; fixed for the pane's life. A pane without
            /// content is never shown.
            /// </summary>
            private readonly bool m_enabled;
            private PaneState m_state = PaneState.Visible;
            /// <summary>
            /// The unfolded size in pixels: width for a right-docked pane, height for a bottom one.
            /// It is kept while the pane is folded, so unfolding restores it, and it is the value
            /// that gets saved.
            /// </summary>
            private int m_extent;
            /// <summary>
            /// Only matters in AutoHide. A caption click toggles it, and any assignment to State
            /// clears it.
            /// </summary>
            private bool m_unfolded;

            public Pane(Control owner, Control content, DockStyle dock, int extent)
            {
                m_enabled = content != null;
                m_extent = extent;
                m_caption.Dock = DockStyle.Top;
                m_caption.Height = 20;
                m_caption.TextAlign = ContentAlignment.MiddleLeft;
                m_caption.BackColor = SystemColors.ActiveCaption;
                m_caption.ForeColor = SystemColors.ActiveCaptionText;
                // A click toggles the fold flag in any state, but only changes the layout in
                // AutoHide, because Folded requires that state.
                m_caption.Click += new EventHandler(OnCaptionClick);
                if (content != null)
                {
                    content.Dock = DockStyle.Fill;
                    m_panel.Controls.Add(content);
                }
                // The caption is added after the content, so it docks at the top first and the
                // content fills the space left below it.
                m_panel.Controls.Add(m_caption);
                m_panel.Dock = dock;
                m_splitter.Dock = dock;
                m_splitter.SplitterMoved += new SplitterEventHandler(OnSplitterMoved);
                // The splitter is added before the panel, so the panel docks against the edge and
                // the splitter sits just inside it.
                owner.Controls.Add(m_splitter);
                owner.Controls.Add(m_panel);
                // Sets the starting visibility and size.
                Apply();
            }

            private void OnCaptionClick(object sender, EventArgs e)
            {
                m_unfolded = !m_unfolded;
                Apply();
            }

            private void OnSplitterMoved(object sender, SplitterEventArgs e)
            {
                // While folded, the panel is only as tall or wide as the caption, so recording
                // that size would overwrite the extent that unfolding needs.
                if (Folded == false)
                    m_extent = Size;
            }

            public bool Enabled { get { return m_enabled; } }
            public bool Shown { get { return m_enabled && m_state != PaneState.Hidden; } }
            public string Caption { set { m_caption.Text = value; } }

            public PaneState State
            {
                get { return m_state; }
                // Any state change folds an auto-hidden pane again.
                set { m_state = value; m_unfolded = false; Apply(); }
            }

            public int Extent
            {
                get { return m_extent; }
                // For example, 5 becomes 20, so the caption always fits.
                set { m_extent = Math.Max(value, m_caption.Height); Apply(); }
            }

            private bool Folded
            {
                get { return m_state == PaneState.AutoHide && !m_unfolded; }
            }

            private int Size
            {
                // Bottom panes are measured by height; all others by width.
                get { return m_panel.Dock == DockStyle.Bottom ? m_panel.Height : m_panel.Width; }
                set
                {
                    if (m_panel.Dock == DockStyle.Bottom)
                        m_panel.Height = value;
                    else
                        m_panel.Width = value;
                }
            }

            private void Apply()
            {
                // An AutoHide pane with extent 250 shows a 20-pixel caption and no splitter. After
                // a caption click it shows the splitter and grows to 250. A Hidden pane hides both
                // the panel and the splitter.
                m_panel.Visible = Shown;
                m_splitter.Visible = Shown && !Folded;
                Size = Folded ? m_caption.Height : m_extent;
            }

            public void Load(RegistryKey key, string name)
            {
                PaneState state = PaneState.Visible;
                int extent = m_extent;
                if (key != null)
                {
                    try
                    {
                        // Missing values default to "Visible" and the current extent. Enum.Parse
                        // throws on any other name; the catch then skips reading the size, so the
                        // extent stays as it was.
                        state = (PaneState)Enum.Parse(typeof(PaneState), (string)key.GetValue(name + "State", "Visible"));
                        extent = Convert.ToInt32(key.GetValue(name + "Size", m_extent));
                    }
                    catch
                    {
                    }
                }
                // Assigned straight to the field, without the caption-height minimum that Extent
                // applies. This is set before State so the Apply that State triggers uses the
                // loaded size.
                m_extent = extent;
                State = state;
            }

            public void Save(RegistryKey key, string name)
            {
                // The state is written as its enum name and the size as an integer, the forms that
                // Load reads back.
                key.SetValue(name + "State", m_state.ToString());
                key.SetValue(name + "Size", m_extent);
            }
        }
    }
}
