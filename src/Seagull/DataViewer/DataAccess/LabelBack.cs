namespace Seagull.DataViewer.DataAccess
{
    /////////////////////////////////////////////////////////////
    /// <summary>The back side of a printed label, the type DelegateLabelBack hands on.</summary>
    /////////////////////////////////////////////////////////////
    public class LabelBack
    {
    }
}
