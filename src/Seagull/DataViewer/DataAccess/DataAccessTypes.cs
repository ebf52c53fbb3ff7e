/*
 * Declares the database-search result codes, the label callback signatures and two small
 * contracts. One gives per-label details that can also fill a grid row through IAbsorbGridRow; the
 * other takes strings to log and has a Run step.
 */
using Seagull.BtSystem.DevExpressUtil;        // for IAbsorbGridRow

namespace Seagull.DataViewer.DataAccess
{
    /////////////////////////////////////////////////////////////
    /// <summary>Result of a database search.</summary>
    /////////////////////////////////////////////////////////////
    public enum DbSearchError
    {
        /// <summary>
        /// None = 0 is also the value an unset DbSearchError holds.
        /// </summary>
        None = 0,
        Unknown = 1,
        NoResults = 2,
        TooManyResults = 3,
    }

    public delegate void DelegateLabel(Label label);
    public delegate void DelegateLabelBack(LabelBack labelBack);
    public delegate void DelegateLabelSearch(DbSearchLabels searcher);

    /////////////////////////////////////////////////////////////
    /// <summary>Details of a single printed label.</summary>
    /////////////////////////////////////////////////////////////
    public interface ILabelDetails : IAbsorbGridRow
    {
        int PrintedLabelID { get; }
        int PageNumber { get; }
        int PageLabelNumber { get; }
        int JobLabelNumber { get; }
        bool Back { get; }
    }

    /////////////////////////////////////////////////////////////
    /// <summary>Implemented by objects that log strings.</summary>
    /////////////////////////////////////////////////////////////
    public interface ISupportLogging
    {
        void LogString(string s);
        void Run();
    }
}
