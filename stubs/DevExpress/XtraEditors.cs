// Stands in for DevExpress.XtraEditors (.Controls, .Repository): editors built on Windows Forms controls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// XtraUserControl, XtraForm and SimpleButton are plain Windows Forms classes in this stub,
    /// without the DevExpress skinning and look-and-feel settings.
    /// </summary>
    public class XtraUserControl : UserControl { }

    public class XtraForm : Form { }

    public class SimpleButton : Button { }

    /// <summary>Base of the editors: a control that hosts one Windows Forms editor and has an edit value and a repository item.</summary>
    public abstract class BaseEdit : UserControl
    {
        RepositoryItem m_properties;

        protected BaseEdit(RepositoryItem properties, Control inner)
        {
            Inner = inner;
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            Height = inner.Height;
            inner.KeyDown += (s, e) => { OnKeyDown(e); m_properties.RaiseKeyDown(this, e); };
            SetProperties(properties);
        }

        protected Control Inner { get; }
        public RepositoryItem Properties { get { return m_properties; } }
        public event EventHandler EditValueChanged;
        public abstract object EditValue { get; set; }

        public override string Text { get { return Inner.Text; } set { Inner.Text = value; } }
        public override Color ForeColor { get { return Inner.ForeColor; } set { Inner.ForeColor = value; } }

        /// <summary>Makes the editor use the settings and events of a repository item (as a bar item does with its Edit).</summary>
        public virtual void SetProperties(RepositoryItem properties)
        {
            m_properties = properties;
            if (properties.Appearance.Options.UseForeColor) ForeColor = properties.Appearance.ForeColor;
        }

        protected void RaiseEditValueChanged() { EditValueChanged?.Invoke(this, EventArgs.Empty); }
        protected override void OnEnter(EventArgs e) { base.OnEnter(e); m_properties.RaiseEnter(this, e); }
        protected override void OnLeave(EventArgs e) { base.OnLeave(e); m_properties.RaiseLeave(this, e); }
    }

    /// <summary>An editable combo box over its Properties.Items; EditValue is the selected item or the typed text.</summary>
    public class ComboBoxEdit : BaseEdit
    {
        bool m_filling;

        public ComboBoxEdit() : base(new RepositoryItemComboBox(), new ComboBox())
        {
            Box.SelectedIndexChanged += (s, e) => { if (!m_filling) SelectedIndexChanged?.Invoke(this, e); };
            Box.SelectionChangeCommitted += (s, e) => SelectedValueChanged?.Invoke(this, e);
            Box.TextChanged += (s, e) => { if (!m_filling) RaiseEditValueChanged(); };
        }

        ComboBox Box { get { return (ComboBox)Inner; } }
        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        public int SelectedIndex { get { return Box.SelectedIndex; } set { Box.SelectedIndex = value; } }

        /// <summary>The selected item, or the typed text when no item is selected.</summary>
        public object SelectedItem
        {
            get { return Box.SelectedIndex >= 0 ? Box.SelectedItem : Box.Text; }
            set { EditValue = value; }
        }

        public override object EditValue
        {
            get { return SelectedItem; }
            set
            {
                int index = value == null ? -1 : Properties.Items.IndexOf(value);
                if (index >= 0) Box.SelectedIndex = index;
                else { Box.SelectedIndex = -1; Box.Text = value == null ? "" : value.ToString(); }
            }
        }

        public override void SetProperties(RepositoryItem properties)
        {
            if (base.Properties != null) ((RepositoryItemComboBox)base.Properties).Items.Changed -= FillItems;
            base.SetProperties(properties);
            ((RepositoryItemComboBox)properties).Items.Changed += FillItems;
            FillItems(this, EventArgs.Empty);
        }

        void FillItems(object sender, EventArgs e)
        {
            string text = Box.Text;
            int index = Box.SelectedIndex;
            m_filling = true;
            try
            {
                Box.Items.Clear();
                foreach (object item in Properties.Items) Box.Items.Add(item);
                Box.SelectedIndex = -1;
                if (index >= 0 && index < Box.Items.Count) Box.SelectedIndex = index;
                else Box.Text = text;
            }
            finally { m_filling = false; }
        }
    }

    /// <summary>A date editor (DateTimePicker); DateTime is its value.</summary>
    public class DateEdit : BaseEdit
    {
        public DateEdit() : base(new RepositoryItem(), new DateTimePicker { Format = DateTimePickerFormat.Short })
        {
            Picker.ValueChanged += (s, e) => RaiseEditValueChanged();
        }

        protected DateTimePicker Picker { get { return (DateTimePicker)Inner; } }
        public DateTime DateTime { get { return Picker.Value; } set { Picker.Value = value; } }
        /// <summary>
        /// A null value sets the picker to the current time in this stub, because a DateTimePicker
        /// cannot hold null, unlike DevExpress DateEdit, which keeps null and shows an empty
        /// editor.
        /// </summary>
        public override object EditValue { get { return Picker.Value; } set { Picker.Value = value == null ? DateTime.Now : Convert.ToDateTime(value); } }
    }

    /// <summary>A time-of-day editor (DateTimePicker with an up-down); Time is its value.</summary>
    public class TimeEdit : DateEdit
    {
        public TimeEdit()
        {
            Picker.Format = DateTimePickerFormat.Time;
            Picker.ShowUpDown = true;
        }

        public DateTime Time { get { return DateTime; } set { DateTime = value; } }
    }

    /// <summary>A progress bar whose range and style come from its Properties.</summary>
    public class ProgressBarControl : BaseEdit
    {
        int m_position;

        public ProgressBarControl() : base(new RepositoryItemProgressBar(), new ProgressBar()) { }

        public new RepositoryItemProgressBar Properties { get { return (RepositoryItemProgressBar)base.Properties; } }

        public int Position
        {
            get { return m_position; }
            set
            {
                m_position = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value));
                ProgressBar bar = (ProgressBar)Inner;
                bar.Style = Properties.ProgressViewStyle == ProgressViewStyle.Continuous ? ProgressBarStyle.Continuous : ProgressBarStyle.Blocks;
                bar.Minimum = Properties.Minimum;
                bar.Maximum = Properties.Maximum;
                bar.Value = m_position;
                RaiseEditValueChanged();
            }
        }

        public override object EditValue { get { return Position; } set { Position = Convert.ToInt32(value); } }
        public void PerformStep() { Position += Properties.Step; }
    }

    /// <summary>A filter editor: the criteria text for its source grid, applied by ApplyFilter.</summary>
    public class FilterControl : UserControl
    {
        readonly TextBox m_text = new TextBox { Dock = DockStyle.Fill, Multiline = true };

        public FilterControl() { Controls.Add(m_text); }

        public object SourceControl { get; set; }
        public event EventHandler FilterChanged;

        public string FilterString
        {
            get { return m_text.Text; }
            set { m_text.Text = value ?? ""; FilterChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Sets the source view's active filter to this criteria text (an unreadable text throws).</summary>
        public void ApplyFilter()
        {
            // This stub keeps the criteria as plain text in a TextBox and only checks that it
            // parses, unlike DevExpress FilterControl, which edits the criteria as a tree of
            // conditions.
            Data.Filtering.CriteriaOperator.Parse(FilterString);
            XtraGrid.Views.Base.ColumnView view = SourceControl as XtraGrid.Views.Base.ColumnView
                ?? (SourceControl is XtraGrid.GridControl ? ((XtraGrid.GridControl)SourceControl).MainView as XtraGrid.Views.Base.ColumnView : null);
            if (view != null) view.ActiveFilterString = FilterString;
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ProgressViewStyle { Broken, Continuous }

    /// <summary>The localizer of the editors' own texts; Active is the one in use.</summary>
    public class Localizer
    {
        /// <summary>
        /// The stub's localizer holds no strings, unlike DevExpress, whose Active localizer
        /// supplies the editors' texts.
        /// </summary>
        public static Localizer Active { get; set; } = new Localizer();
    }

    /// <summary>The items of a combo box; editors showing them follow changes.</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        public event EventHandler Changed;

        public void AddRange(object[] items) { foreach (object item in items) Items.Add(item); OnChanged(); }

        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); OnChanged(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
        void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings and events shared by the editors made from it.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public event EventHandler Enter;
        public event EventHandler Leave;
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, unlike DevExpress, which holds back
        /// updates between them.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Makes an editor that uses this item.</summary>
        public virtual BaseEdit CreateEditor() { throw new NotSupportedException(GetType().Name + " makes no editor."); }

        internal void RaiseEnter(object sender, EventArgs e) { Enter?.Invoke(sender, e); }
        internal void RaiseLeave(object sender, EventArgs e) { Leave?.Invoke(sender, e); }
        internal void RaiseKeyDown(object sender, KeyEventArgs e) { KeyDown?.Invoke(sender, e); }
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();

        public override BaseEdit CreateEditor()
        {
            ComboBoxEdit edit = new ComboBoxEdit();
            edit.SetProperties(this);
            return edit;
        }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public ProgressViewStyle ProgressViewStyle { get; set; }
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
        public int Step { get; set; } = 10;
    }
}
