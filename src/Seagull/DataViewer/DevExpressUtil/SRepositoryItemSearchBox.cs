/*
 * A toolbar search box built on a DevExpress combo box repository item, driving a search plugin
 * through a six-state machine. Initialize wires the hosting bar edit item, the search/cancel bar
 * button and the plugin. After that, keyboard, focus, button-click and dropdown-selection handlers
 * move the box between states through the private State property. ChangeState applies each state's
 * look: text color, the text in the bar item, the button image and whether the button is enabled,
 * plus the tooltip and Escape shortcut that follow the image. The plugin's SuccessfulSearch and
 * FailedSearch events move the box out of Searching, and a database disconnect forces it back to
 * Idle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars;
using Seagull.BtSystem.BtStringResources;
using Seagull.XpoDataAccess;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.BtSystem.Client;

namespace Seagull.DataViewer.DevExpressUtil
{
    public class SRepositoryItemSearchBox : RepositoryItemComboBox, IResizeToDisplayText
    {
        #region fields and constructor

        /// <summary>
        /// Raised by GetFocus, including after a failed search, so the host can move focus into the
        /// editor.
        /// </summary>
        public event EventHandler QueryFocus;

        private IViewerPlugin m_plugin; 
        private BarEditItem m_parent;
        private BarButtonItem m_button;
        /// <summary>
        /// Editor most recently built by CreateEditor, which ChangeState recolors and rewrites; it
        /// is null until the first editor exists, which is why the Idle branch checks it and the
        /// other branches wrap its use in try blocks.
        /// </summary>
        private ComboBoxEdit m_currentEdit;
        /// <summary>
        /// Image indices for the button's two looks, replaced by Initialize; UpdateButtonTooltip
        /// compares the button's current image with the search index to choose the tooltip.
        /// </summary>
        private int m_searchImageIndex;
        private int m_cancelImageIndex = 1;
        /// <summary>
        /// Bar item text saved just before entering Searching, restored when a search is cleared
        /// back into an editing state.
        /// </summary>
        private string m_textBeforeSearchingMode = "";
        /// <summary>
        /// Criteria of the last successful search, or empty when none is applied; typed or selected
        /// text is compared with it to tell an unchanged search from an edited one.
        /// </summary>
        private string m_lastSearchText = "";
        
        /// <summary>  
        /// Assigns the plugin that will supply the search capability   
        /// </summary>  
        ///  
        private IViewerPlugin Plugin
        {
            get
            {
                return m_plugin;
            }
            set
            {
                m_plugin = value;
                // The result handlers are attached only when the plugin implements ISupportSearch;
                // they are what move the box out of Searching.
                if (SearchPlugin != null)
                {
                    SearchPlugin.FailedSearch += new DelegateISupportSearch(searcher_OnFailedSearch);
                    SearchPlugin.SuccessfulSearch += new DelegateISupportSearch(searcher_OnSuccessfulSearch);
                }
            }
        }
        private ISupportSearch SearchPlugin
        {
            get
            {
                return Plugin as ISupportSearch;
            }
        }

        /// <summary>  
        /// Assigns the bar item that hosts the repository item ont he toolbar   
        /// </summary>  
        ///  
        private BarEditItem Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
                // OnParentHiddenEditor copies the typed text back into the bar item when its
                // in-place editor closes.
                m_parent.HiddenEditor += new ItemClickEventHandler(OnParentHiddenEditor);
            }
        }

        /// <summary>  
        /// Assigns the bar item button that was clicked  
        /// </summary>  
        ///  
        private BarButtonItem Button
        {
            get
            {
                return m_button;
            }
            set
            {
                m_button = value;
                // Clicks run or clear a search depending on state; the button starts disabled
                // because an Idle box has nothing to search.
                m_button.ItemClick += new ItemClickEventHandler(OnItemClick);
                m_button.Enabled = false;
            }
        }

        /// <summary>  
        /// Constructor   
        /// </summary>  
        ///  
        public SRepositoryItemSearchBox()
        {
            // Gray marks the idle prompt; the editing and applied states switch to black.
            Appearance.ForeColor = Color.Gray;
            Appearance.Options.UseForeColor = true;

            Enter += new System.EventHandler(OnEnter);
            Leave += new System.EventHandler(OnLeave);
            KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);

            // Subscribed for the item's lifetime so that any running or applied search is cleared
            // before the database disconnects; Dispose removes it.
            XpoDatabaseConnection.Instance.OnBeforeDisconnect +=new DatabaseConnectionDelegate(OnBeforeDisconnect);
        }

        /// <summary>
        /// Stops listening to the database connection, which outlives this item.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                XpoDatabaseConnection.Instance.OnBeforeDisconnect -= new DatabaseConnectionDelegate(OnBeforeDisconnect);
            }
            base.Dispose(disposing);
        }

        /// <summary>  
        /// Use this method if you want the combo box to get focus and be editable   
        /// </summary>  
        ///  
        public void GetFocus()
        {
            // Exceptions from QueryFocus handlers are swallowed, so a failed focus request does
            // not interrupt the caller, such as the failed-search handler.
            try
            {
                if (QueryFocus != null)
                {
                    QueryFocus(this, EventArgs.Empty);
                }
            }
            catch
            {
                // do nothing
            }
        }

        #endregion

        #region states of the editor control

        /// <summary>
        /// Written only by the State setter, which runs ChangeState first, so during ChangeState
        /// this field still holds the previous state.
        /// </summary>
        private SearchState m_state = SearchState.Idle;

        /// <summary>
        /// The editing states differ by whether the text is worth searching; the applied states
        /// differ by whether the button clears the applied search (Cancel) or runs the edited text
        /// (Search).
        /// </summary>
        private enum SearchState
        {
            Idle = 0,
            EditingNoSearch = 1,
            EditingSearch = 2,
            Searching = 3,
            SearchAppliedCancel = 4,
            SearchAppliedSearch = 5
        }

        #endregion

        #region BeforeDisconnectDatabase

        private void OnBeforeDisconnect()
        {
            try
            {
                // Unlike ClearSearch, this clears in any state and always ends in Idle; errors are
                // ignored so the disconnect goes ahead.
                ForceClearSearch();
            }
            catch { }
        }

        #endregion

        #region Initialization and Component Creation

        /// <summary>  
        /// Makes component visual and usable  
        /// </summary>  
        ///  
        public void Initialize(IViewerPlugin plugin, BarEditItem parent, BarButtonItem button, int searchImageIndex, int cancelImageIndex)
        {
            // Parent and Button must be set before ChangeState runs, since it dereferences both.
            Parent = parent;
            Button = button;
            Plugin = plugin;
            m_searchImageIndex = searchImageIndex;
            m_cancelImageIndex = cancelImageIndex;
            // Until this flag is set, ChangeState returns early and state changes are only
            // recorded; the next line calls ChangeState directly to apply the recorded state, Idle
            // by default, because the State setter would skip an unchanged value.
            m_initialized = true;
            ChangeState(m_state);
        }

        /// <summary>  
        /// Creates the editor control and assigns event handlers  
        /// </summary>  
        ///  
        public override DevExpress.XtraEditors.BaseEdit CreateEditor()
        {
            // Every editor created reports text and selection changes here, and the newest one
            // becomes m_currentEdit, the one ChangeState updates.
            SComboBoxEdit edit = new SComboBoxEdit();
            edit.OnEditValueChanged += new EventHandler(OnEditValueChanged);
            edit.OnSelectedValueChanged += new EventHandler(OnSelectedValueChanged);
            m_currentEdit = edit;

            return edit;
        }

        #endregion

        #region bar button handlers

        /// <summary>  
        /// Item selected from the popup hence the search begins  
        /// </summary>  
        ///  
        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Skips changes caused by ChangeState itself writing EditValue.
                if (m_updating)
                {
                    return;
                }
                ComboBoxEdit edit = (sender as ComboBoxEdit);

                // this can happen when you try to clear the search.
                // the caused the last item to be selected.
                // we don't want to re-search in this case so we 
                // ignore this selection when they are the same
                if (edit.EditValue.ToString() == m_lastSearchText)
                {
                    return;
                }

                // Mirrors the selection into the bar item, which SearchModeClick and OnLeave read.
                Parent.EditValue = edit.EditValue;

                // successful search assumes edit mode
                if (Items.Contains(edit.EditValue.ToString()))
                {
                    // Only entries already in the dropdown history start a search here, and only
                    // an accepted search moves the box to Searching.
                    if (SearchPlugin.Search(edit.EditValue.ToString()))
                    {
                        State = SearchState.Searching;
                    }
                }
            }
            catch { }
        }

        /// <summary>  
        /// Event handler for search text changed   
        /// </summary>  
        ///  
        private void OnEditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_updating)
                {
                    return;
                }
                ComboBoxEdit edit = sender as ComboBoxEdit;
                string text = edit.SelectedItem.ToString();

                try
                {
                    // this section checks against changes to the text so we know when we are editing
                    // if you just clear the field when not editing, we put it in editing mode
                    // if you clear the edit box we change back to appliedsearch mode if you are
                    // editing a current search
                    if (State == SearchState.EditingNoSearch || State == SearchState.EditingSearch)
                    {
                        // Example: with no applied search (m_lastSearchText empty), typing x gives
                        // EditingSearch and enables the button, while clearing the box gives
                        // EditingNoSearch and disables it; retyping a non-empty last search also
                        // gives EditingNoSearch.
                        if (text == "" || (text == m_lastSearchText && m_lastSearchText != ""))
                        {
                            State = SearchState.EditingNoSearch;
                        }
                        else if (text != "" && (text != m_lastSearchText || m_lastSearchText == ""))
                        {
                            State = SearchState.EditingSearch;
                        }
                    }
                    else if (State == SearchState.SearchAppliedCancel || State == SearchState.SearchAppliedSearch)
                    {
                        // Example: with abc applied, typing abcd gives SearchAppliedSearch (search
                        // image), and deleting back to abc or to empty gives SearchAppliedCancel
                        // (cancel image).
                        if (text == m_lastSearchText || (text == "" && m_lastSearchText != ""))
                        {
                            State = SearchState.SearchAppliedCancel;
                        }
                        else
                        {
                            State = SearchState.SearchAppliedSearch;
                        }
                        // Both applied states keep the button usable, either to clear the current
                        // search or to run the edited text; ChangeState does not enable it for
                        // these states.
                        if (!Button.Enabled)
                        {
                            Button.Enabled = true;
                        }
                    }
                }
                catch { }
            }
            catch { }
        }

        /// <summary>  
        /// Clears the search when clearing   
        /// </summary>  
        ///  
        private void ClearSearchClick()
        {
            // Only a running or applied search can be cleared.
            if (State != SearchState.Searching && State != SearchState.SearchAppliedCancel && State != SearchState.SearchAppliedSearch)
            {
                return;
            }
            ClearSearch();
        }

        /// <summary>  
        /// Clears the search if the state is in the appropriate place   
        /// it notifies the search plugin the clear item method  
        /// </summary>  
        ///  
        private void ClearSearch()
        {
            // The plugin is told first; a search still in progress then falls back to
            // EditingSearch, where ChangeState restores the pre-search text, and any other state
            // returns to Idle.
            SearchPlugin.ClearSearchInvoked();

            if (m_state == SearchState.Searching)
            {
                State = SearchState.EditingSearch;
            }
            else
            {
                State = SearchState.Idle;
            }
        }

        private void ForceClearSearch()
        {
            SearchPlugin.ClearSearchInvoked();
            State = SearchState.Idle;
        }

        /// <summary>  
        /// Initializes the search   
        /// </summary>  
        ///  
        private void SearchModeClick()
        {
            // A search starts only from fresh editing text or text edited away from an applied
            // search, and never from empty text.
            if (State != SearchState.SearchAppliedSearch && State != SearchState.EditingSearch)
            {
                return;
            }
            if (Parent.EditValue.ToString() == "")
            {
                return;
            }

            // True means the plugin accepted the criteria: the text joins the dropdown history
            // once, and the box waits in Searching for the plugin's success or failure event.
            if (SearchPlugin.Search(Parent.EditValue.ToString()))
            {
                if (!Items.Contains(Parent.EditValue.ToString()))
                {
                    Items.Add(Parent.EditValue.ToString());
                }

                State = SearchState.Searching;
            }
        }

        private void UpdateButtonTooltip()
        {
            try
            {
                string shortStr = "";
                string longStr   = "";
                // The tooltip follows the button image: the search image gets the begin-search
                // texts and no shortcut, any other image gets the clear-search texts with Escape
                // as the shortcut.
                if (Button.ImageIndex == m_searchImageIndex)
                {
                    longStr = BtStrings.IDS_SEARCH_WITH_HOTKEY;
                    shortStr = BtStrings.IDS_BEGIN_SEARCH;
                    Button.ItemShortcut = null;
                }
                else
                {
                    longStr = BtStrings.IDS_CLEAR_SEARCH_WITH_HOTKEY;
                    shortStr = BtStrings.IDS_CLEAR_SEARCH;
                    Button.ItemShortcut = new BarShortcut(Keys.Escape);
                }

                // Without a SuperTip, only the shortcut changes.
                DevExpress.Utils.SuperToolTip toolTip = m_button.SuperTip;
                if (toolTip == null)
                {
                    return;
                }
                // Title items get the long text and every other item gets the short text; text
                // that already matches is left alone.
                foreach (DevExpress.Utils.ToolTipItem item in toolTip.Items)
                {
                    if (item is DevExpress.Utils.ToolTipTitleItem)
                    {
                        if (item.Text != longStr)
                        {
                            item.Text = longStr;
                        }
                    }
                    else
                    {
                        if (item.Text != shortStr)
                        {
                            item.Text = shortStr;
                        }
                    }
                }
            }
            catch { }
        }

        #endregion

        #region state switching method

        /// <summary>
        /// Set while ChangeState writes to the editor and the bar item so that the value-change
        /// handlers ignore those writes; it is cleared in finally even if ChangeState throws.
        /// </summary>
        private bool m_updating = false;
        /// <summary>
        /// False until Initialize has set Parent and Button; ChangeState does nothing before then.
        /// </summary>
        private bool m_initialized = false;
        /// <summary>  
        /// The search class is in several states at all times   
        /// so here is where we transition from state to state  
        /// and enable and disable the correct items  
        /// </summary>  
        ///  
        private void ChangeState(SearchState newState)
        {
            // State and m_state still hold the previous state here, because the setter stores the
            // new value only after this returns; the branches below use that to decide which text
            // to show.
            try
            {
                if (!m_initialized)
                {
                    return;
                }
                m_updating = true;

                // Idle shows the gray prompt in both the editor and the bar item, forgets the
                // applied search and disables the button.
                if (newState == SearchState.Idle)
                {
                    if (m_currentEdit != null)
                    {
                        m_currentEdit.ForeColor = Color.Gray;
                        m_currentEdit.EditValue = IdleText;
                    }
                    m_lastSearchText = "";
                    Appearance.ForeColor = Color.Gray;
                    Parent.Enabled = true;
                    Button.Enabled = false;
                    Button.ImageIndex = m_searchImageIndex;

                    Parent.EditValue = IdleText;
                }
                // switching to editing mode leaves the control editable and enables the button
                else if (newState == SearchState.EditingSearch || newState == SearchState.EditingNoSearch)
                {
                    try
                    {
                        m_currentEdit.ForeColor = Color.Black;
                    }
                    catch { }
                    if (!Button.Enabled)
                    {
                        Button.Enabled = true;
                    }
                    Button.ImageIndex = m_searchImageIndex;

                    // The button was enabled just above and is now set by the new state, so only
                    // EditingSearch leaves it enabled.
                    if (newState == SearchState.EditingNoSearch)
                    {
                        Button.Enabled = false;
                    }
                    else
                    {
                        Button.Enabled = true;
                    }

                    // Leaving a running or applied-cancel search restores the text typed before it
                    // started; leaving Idle clears the prompt so typing starts empty.
                    if (State == SearchState.SearchAppliedCancel || State == SearchState.Searching)
                    {
                        Parent.EditValue = m_textBeforeSearchingMode;
                        Parent.Enabled = true;
                    }
                    else if (State == SearchState.Idle)
                    {
                        Parent.EditValue = "";
                    }
                }
                else if (newState == SearchState.Searching)
                {
                    // The pre-search text is saved before the bar item is locked and replaced by
                    // the searching message.
                    m_textBeforeSearchingMode = Parent.EditValue as string;
                    Parent.Enabled = false;
                    Parent.EditValue = BtStrings.IDS_SEARCHING;
                    // The cancel image also switches the tooltip and binds Escape when the finally
                    // block runs.
                    Button.ImageIndex = m_cancelImageIndex;
                }
                else if (newState == SearchState.SearchAppliedCancel || newState == SearchState.SearchAppliedSearch)
                {
                    try
                    {
                        if (m_currentEdit.ForeColor != Color.Black)
                        {
                            m_currentEdit.ForeColor = Color.Black;
                        } 
                    }
                    catch { }

                    if (newState == SearchState.SearchAppliedCancel)
                    {
                        Button.ImageIndex = m_cancelImageIndex;
                    }
                    else
                    {
                        Button.ImageIndex = m_searchImageIndex;
                    }
                    try
                    {
                        if (m_currentEdit.ForeColor != Color.Black)
                        {
                            m_currentEdit.ForeColor = Color.Black;
                        }
                        // Arriving from Searching, the editor shows the criteria the plugin
                        // reported.
                        if (m_state == SearchState.Searching)
                        {
                            m_currentEdit.Text = m_lastSearchText;
                        }
                        if (Appearance.ForeColor != Color.Black)
                        {
                            Appearance.ForeColor = Color.Black;
                        }
                    }
                    catch { }
                    Parent.Enabled = true;
                    // Moving between the two applied states keeps whatever the user has typed;
                    // from any other state the bar item shows the applied criteria.
                    if (m_state != SearchState.SearchAppliedSearch && m_state != SearchState.SearchAppliedCancel)
                    {
                        Parent.EditValue = m_lastSearchText;
                    }
                }
            }
            catch
            { }
            finally 
            {  
                m_updating = false; 
                if (m_initialized)
                {
                    // The tooltip is refreshed after every applied state, based on the image just
                    // set.
                    UpdateButtonTooltip();
                }
            }
        }

        #endregion

        #region ISupportSearch event handlers

        /// <summary>  
        /// State changes on a successful search   
        /// </summary>  
        ///  
        private void searcher_OnSuccessfulSearch(ISupportSearch searcher)
        {
            try
            {
                // The applied text is taken from the plugin's Criteria rather than from the
                // editor.
                m_lastSearchText = searcher.Criteria;
                // Entering the applied state with cancel as the action means the next click or
                // Escape clears the search.
                State = SearchState.SearchAppliedCancel;
            }
            catch { }
        }

        /// <summary>  
        /// State changes on a failed search  
        /// </summary>  
        ///  
        private void searcher_OnFailedSearch(ISupportSearch searcher)
        {
            try
            {
                // From Searching, ClearSearch returns to EditingSearch with the pre-search text;
                // focus is then requested so the user can correct it.
                ClearSearch();
                GetFocus();
            }
            catch { }
        }

        #endregion

        public string IdleText
        {
            get
            {
                return m_idleText;
            }
            set
            {
                // Setting the prompt while Idle reapplies Idle through ChangeState directly, since
                // the State setter ignores assigning the current state.
                m_idleText = value;
                if (State == SearchState.Idle)
                {
                    ChangeState(State);
                }
            }
        }
        private string m_idleText = "";
        private SearchState State
        {
            get
            {
                return m_state;
            }
            set
            {
                // Assigning the current state does nothing; otherwise ChangeState runs while
                // m_state still holds the old value, and the new value is stored afterwards.
                if (m_state == value)
                {
                    return;
                }
                ChangeState(value);
                m_state = value;
            }
        }

        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    // Return is ignored while a search runs or an applied search is unchanged;
                    // otherwise the typed text is copied to the bar item, which SearchModeClick
                    // reads.
                    case Keys.Return:
                        if (m_state == SearchState.Searching || m_state == SearchState.SearchAppliedCancel)
                        {
                            return;
                        }
                        ComboBoxEdit edit = (sender as ComboBoxEdit);
                        Parent.EditValue = edit.Text;
                        SearchModeClick();
                        break;

                    // Escape in any non-Idle state copies the text and clears: a running search
                    // falls back to editing, and every other state goes to Idle.
                    case Keys.Escape:
                        if (m_state == SearchState.Idle)
                        {
                            return;
                        }
                        else
                        {
                            edit = (sender as ComboBoxEdit);
                            Parent.EditValue = edit.Text;
                            ClearSearch();
                        }
                        break;
                }
            }
            catch { }
        }

        #region IResizeToDisplayText Members

        /// <summary>
        /// The body is empty, so the item keeps its size.
        /// </summary>
        public void ResizeToDisplayText()
        {
        }

        #endregion

        #region Events
        private void OnItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The button's action follows the state: it runs the search in the editing states
                // and in the edited-applied state, and clears it while searching or when an
                // unchanged search is applied.
                if (m_state == SearchState.EditingNoSearch ||
                    m_state == SearchState.EditingSearch ||
                    m_state == SearchState.SearchAppliedSearch)
                {
                    SearchModeClick();
                }
                else if (State == SearchState.SearchAppliedCancel ||
                    State == SearchState.Searching)
                {
                    ClearSearchClick();
                }
            }
            catch { }
        }

        private void OnParentHiddenEditor(object sender, ItemClickEventArgs e)
        {
            try
            {
                // When the sender is not a ComboBoxEdit, only the Idle prompt and the color sync
                // run.
                ComboBoxEdit edit = sender as ComboBoxEdit;
                if (edit != null)
                {
                    m_parent.EditValue = edit.Text;
                }

                // In Idle the bar item shows the prompt, not the editor's text.
                if (State == SearchState.Idle)
                {
                    m_parent.EditValue = IdleText;
                }
                try
                {
                    // Copies the editor color to the item appearance so the bar item shows the
                    // same gray or black as the editor.
                    Appearance.ForeColor = m_currentEdit.ForeColor;
                }
                catch { }
            }
            catch{}
        }

        /// <summary>  
        /// GET THIS GUY INTO THE RIGHT STATE!  
        /// </summary>  
        ///  
        private void OnLeave(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    Appearance.ForeColor = m_currentEdit.ForeColor;
                }
                catch { }
                // An applied, unchanged search stays as it is when focus leaves.
                if (State == SearchState.SearchAppliedCancel)
                {
                    return;
                }

                // Any other non-Idle state with empty text falls back to Idle and its prompt.
                if (State != SearchState.Idle && Parent.EditValue.ToString() == "")
                {
                    State = SearchState.Idle;
                }
            }
            catch
            {
            }
        }

        private void OnEnter(object sender, EventArgs e)
        {
            // this upsets the combo box.
            // let's say you got into this way by clicking 
            // the combo box to make it dropdown or say
            // from the repository item clicked event

            try
            {
                // Entering from Idle switches to EditingNoSearch and empties the editor, so the
                // idle prompt is not edited as search text.
                if (State == SearchState.Idle)
                {
                    State = SearchState.EditingNoSearch;
                    ComboBoxEdit edit = sender as ComboBoxEdit;
                    edit.Text = "";
                }
                else
                {
                    // In other states, typed text is shown in black.
                    m_currentEdit.ForeColor = Color.Black;
                }
            }
            catch { }
        }
        #endregion
    }
}
