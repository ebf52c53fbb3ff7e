using System;
using System.Windows.Forms;

using Seagull.BtSystem;
using Seagull.BtSystem.Client.Plugables;
using Seagull.BtSystem.Client;

namespace Seagull.DataViewer.DataAccess {
    /// <summary>
    /// These delegates are the callback signatures for XpoDbConnection events. The second one
    /// carries the exception that occurred.
    /// </summary>
    public delegate void DelegateXpoDbConnection(XpoDbConnection sender);
    public delegate void DelegateXpoDbConnectionException(XpoDbConnection sender, Exception exc);
}
