using DevExpress.XtraGrid;

namespace Seagull.BtSystem.DevExpressUtil
{
    /// <summary>
    /// A lookup row (state, type, severity ...) whose text is the resource its ResourceName
    /// names, or its FallbackResourceValue when that resource is missing.
    /// </summary>
    public interface IPreQueryObject
    {
        int Value { get; }
        string ResourceName { get; }
        string FallbackResourceValue { get; }
        bool IsLocalized { get; }
    }

    /// <summary>An object that fills itself from a grid row's values.</summary>
    public interface IAbsorbGridRow
    {
        bool AbsorbRow(object theRow);
    }

    /// <summary>An editor that can size itself to the text it shows.</summary>
    public interface IResizeToDisplayText
    {
        void ResizeToDisplayText();
    }

    /// <summary>A screen whose grid GridPopulatorEngine fills, through these callbacks.</summary>
    public interface IPopulateClient
    {
        GridControl TargetGrid { get; }
        bool IsPopulatedAsync { get; }
        bool IsExporting { get; set; }
        bool IsPopulating { get; set; }
        bool IsRefreshing { get; set; }

        void OnBeforeDisconnect();
        void OnConnectionChanged();
        void OnPrePopulate();
        /// <summary>Builds the filter; true when it differs from the one in use.</summary>
        bool UpdateFiltering();
        bool LoadDataSource();
        bool SetDataSource(GridControl grid);
        void OnPostAsyncLoadData();
        void OnPostPopulate(bool bSuccess);
        /// <summary>False stops the refresh.</summary>
        bool OnPreRefresh();
        void OnPostRefresh();
        void ExportMainView();
    }
}
