/*
 * Maps rows of JobStatesView to job state objects and keeps a static cache of every state, keyed
 * by its numeric Value. GetJobState serves lookups from the cache. On a miss it loads the whole
 * view into the cache. A database connection change empties the cache, so the next lookup reloads
 * from the new database. DisplayText looks up ResourceName in the string resources and falls back
 * to the stored fallback text, while Description maps that fallback text to a resource key through
 * a fixed table.
 */
using System.Text;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using Seagull.BtSystem.BtStringResources;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.XpoDataAccess;
using DevExpress.Xpo;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// From Xpo JobStatesView table.
    /// </summary>
    [PersistentAttribute("JobStatesView")]
    public class JobState : XPLiteObject, IPreQueryObject
    {
        #region Fallback strings
        // This should match Maestro's Status Descriptions
        public const string Creating = "Creating";
        /// <summary>
        /// These constants are also the keys of the description table built by
        /// InitializeDescriptions. Error and Unknown have no entry there, so Description is empty
        /// for states stored with those fallback texts.
        /// </summary>
        public const string Queued = "Queued";
        public const string Sending = "Sending";
        public const string Resumed = "Resumed";
        public const string Restarting = "Restarting";
        public const string Sent = "Sent";
        public const string SentVerified = "Sent (Printing Verified)";
        public const string Paused = "Paused";
        public const string Cancelled = "Cancelled";
        public const string Error = "Error";
        public const string Unknown = "Unknown";
        #endregion

        #region Fields
        private string fResourceName;
        private int fValue;
        private string fFallbackResourceValue;
        #endregion

        #region Static Fields
        /// <summary>
        /// Shared across threads, and every read and write takes a lock on this dictionary itself.
        /// </summary>
        private static Dictionary<int, JobState> m_cachedStates;

        /// <summary>
        /// Maps fallback status text to the name of a resource string. It is filled once by the
        /// static constructor and only read afterwards.
        /// </summary>
        private static Dictionary<string, string> m_descriptions;
        #endregion

        #region Static Constructor
        static JobState()
        {
            m_cachedStates = new Dictionary<int, JobState>();
            m_descriptions = new Dictionary<string, string>(8);
            InitializeDescriptions();

            // Without this subscription, states read from a previous database would keep being
            // returned after the connection changes.
            XpoDatabaseConnection.Instance.OnConnectionChanged +=
                new DatabaseConnectionDelegate(OnConnectionChanged);
        }
        #endregion

        #region Static Methods

        static void OnConnectionChanged()
        {
            // Exceptions are swallowed so that a failure while clearing does not escape into the
            // code that raises the connection event.
            try
            {
                lock (m_cachedStates)
                {
                    m_cachedStates.Clear();
                }
            }
            catch
            {
            }
        }

        public static JobState GetJobState(int jobStateID)
        {
            try
            {
                // First try the cache.
                lock (m_cachedStates)
                {
                    if (m_cachedStates.ContainsKey(jobStateID))
                    {
                        return m_cachedStates[jobStateID];
                    }
                }

                // If not in cache create one.
                XPServerCollectionSource collection = XpoCollectionUtility.CreateServerCollection(
           typeof(JobState), null);

                // A miss reads the full view with no criteria, so one miss refreshes the cache for
                // every state and also picks up states added to the table since the last load.
                System.Collections.IList list = XpoCollectionUtility.GetIListServer(collection);
                if (list != null)
                {
                    lock (m_cachedStates)
                    {
                        // Entries are overwritten rather than added, so a state that is already
                        // cached, or that another thread cached between the locks, causes no
                        // duplicate-key error.
                        for (int i = 0; i < list.Count; i++)
                        {
                            JobState jobState = list[i] as JobState;
                            if (jobState != null)
                            {
                                m_cachedStates[jobState.Value] = jobState;
                            }
                        }
                    }
                }

                // An ID missing from the table throws KeyNotFoundException, which the catch turns
                // into a null return.
                lock (m_cachedStates)
                {
                    return m_cachedStates[jobStateID];
                }
            }
            catch
            {
                return null;
            }
        }
        private static void InitializeDescriptions()
        {
            m_descriptions.Add(Creating, "IDS_CREATING_DESC");
            m_descriptions.Add(Queued, "IDS_QUEUED_DESC");
            m_descriptions.Add(Sending, "IDS_SENDING_DESC");
            m_descriptions.Add(Resumed, "IDS_RESUMED_DESC");
            m_descriptions.Add(Sent, "IDS_SENT_DESC");
            m_descriptions.Add(SentVerified, "IDS_PRINTVERIFIED_DESC");
            m_descriptions.Add(Paused, "IDS_PAUSED_DESC");
            m_descriptions.Add(Cancelled, "IDS_CANCELLED_DESC");
            m_descriptions.Add(Restarting, "IDS_RESTARTED_DESC");
        }
        /// <summary>
        /// Example: "Paused" maps to IDS_PAUSED_DESC, and the text of that resource is returned,
        /// while "Error" has no entry and returns "". A null argument makes ContainsKey throw
        /// ArgumentNullException, which the catch also turns into "".
        /// </summary>
        private static string GetLocalizedDescription(string fallbackValue)
        {
            try
            {
                if (m_descriptions.ContainsKey(fallbackValue))
                {
                    return BtStrings.ResourceManager.GetString(m_descriptions[fallbackValue]);
                }

                return "";
            }
            catch
            {
                return "";
            }
        }
        #endregion

        #region Properties
        [NonPersistent]
        public string Description
        {
            get { return GetLocalizedDescription(this.FallbackResourceValue); }
        }

        public string ResourceName
        {
            get { return fResourceName; }
            set { fResourceName = value; }
        }

        [KeyAttribute(true)]
        public int Value
        {
            get { return fValue; }
            set { fValue = value; }
        }

        public string FallbackResourceValue
        {
            get { return fFallbackResourceValue; }
            set { fFallbackResourceValue = value; }
        }

        [NonPersistent]
        public bool IsLocalized
        {
            // Reported as true for every instance, whether or not a matching resource exists.
            get { return true; }
        }

        [NonPersistent]
        public string DisplayText
        {
            get
            {
                try
                {
                    // When the resource is missing, GetString returns null rather than throwing,
                    // so the fallback text is used then as well as when an exception is raised.
                    string value = BtStrings.ResourceManager.GetString(this.ResourceName);
                    if (value != null)
                    {
                        return value;
                    }
                    else
                    {
                        return this.FallbackResourceValue;
                    }
                }
                catch
                {
                    // A null ResourceName makes GetString throw ArgumentNullException, so that
                    // case also ends here with the fallback text, which may itself be null.
                    return this.FallbackResourceValue;
                }
            }
        }

        
        #endregion

        #region Construction
        /// <summary>
        /// This is the constructor XPO uses when it materializes objects in a given session. The
        /// parameterless form binds to the default session instead.
        /// </summary>
        public JobState(Session session)
            : base(session)
        {
        }
        public JobState()
            : base(DevExpress.Xpo.Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion

    }
}
