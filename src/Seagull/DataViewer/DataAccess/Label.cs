using System;
using System.Drawing;
using Seagull.BtSystem.Support;
using DevExpress.Xpo;
using Seagull.XpoDataAccess;
using Seagull.BtSystem;
using System.Data;
using Seagull.BtSystem.UI;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// From Xpo LabelsView table.
    /// </summary>
    [PersistentAttribute("LabelsView"), OptimisticLocking(false)]
    public class Label : XPLiteObject
    {
        #region Static Constants
        // Max cache size is the maximum number of labels that will be cached.
        // Labels are kept in an MRU queue which most recently used labels
        // are placed at the head of the queue.
        private const int MaxCacheSize = 15;
        /// <summary>
        /// The cache is shared by all Label instances and is keyed by PrintedLabelID.
        /// </summary>
        private static CacheDictionary<int, Image> m_images =
            new CacheDictionary<int, Image>(MaxCacheSize);
        private static readonly string LabelSelectText =
         "select dbo.BtPrintedLabelImages.PrintedLabelID, dbo.BtPrintedLabelImages.ImageBlob from dbo.BtPrintedLabelImages WITH (NOLOCK) " +
         "where PrintedLabelID = @PrintedLabelID";
        #endregion

        #region Static Constructor
        static Label()
        {
            // A change of connection clears every cached image, because IDs from one database do
            // not identify the same labels in another.
            XpoDatabaseConnection.Instance.OnConnectionChanged +=
                new DatabaseConnectionDelegate(OnConnectionChanged);

            // Images dropped from the cache are disposed, so a caller must not keep using an Image
            // after it may have been evicted.
            m_images.DisposeReleasedItems = true;
        }
        static void OnConnectionChanged()
        {
            try
            {
                m_images.Clear();
            }
            catch
            {
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// A true result does not guarantee that a later QueryImage call hits the cache, since
        /// another load can evict the entry in between.
        /// </summary>
        public static bool IsImageInCache(int printedLabelId)
        {
            return m_images.ContainsKey(printedLabelId);
        }

        /// <summary>
        /// Remove an image from the cache, reducing the cache size by one.
        /// </summary>
        /// <param name="printedLabelId"></param>
        /// <returns></returns>
        public static bool RemoveImageFromCache(int printedLabelId)
        {
            if (!IsImageInCache(printedLabelId))
            {
                return false;
            }
            m_images.Remove(printedLabelId);
            return true;
        }

        /// <summary>
        /// Query the image from the databse.
        /// The actual Xpo class has been subsetted to return only the most 
        /// needed fields instead. The Image is retrieved from the
        /// database BtPrintedLabelImages table.
        /// </summary>
        /// <param name="printedLabelId"></param>
        /// <returns></returns>
        public static Image QueryImage(int printedLabelId)
        {
            // Every failure, whether connection, query, cast or decode, returns null, and a null
            // image is never cached, so a later call tries the database again.
            try
            {
                if (m_images.ContainsKey(printedLabelId))
                {
                    return m_images[printedLabelId];
                }

                // When the database is not connected, cached images are still returned but nothing
                // is loaded.
                if (!XpoDatabaseConnection.Instance.Connected)
                {
                    return null;
                }

                // Image is not in the cache, so get it from db.
                Image image = null;
                // Query the database for this printed label.
                using (IDbConnection sqlConnection = XpoDatabaseConnection.Instance.ConnectToExisting())
                {
                    sqlConnection.Open();

                    using (IDbCommand sqlCommand = sqlConnection.CreateCommand())
                    {
                        sqlCommand.CommandText = LabelSelectText;
                        IDbDataParameter idParameter = sqlCommand.CreateParameter();
                        idParameter.ParameterName = "@PrintedLabelID";
                        idParameter.Value = printedLabelId;
                        sqlCommand.Parameters.Add(idParameter);
                        sqlCommand.CommandTimeout = DbRecordCounter.StandardTimeout;

                        using (IDataReader dataReader = sqlCommand.ExecuteReader())
                        {
                            if (!dataReader.Read())
                            {
                                return null;
                            }

                            // The row is also checked to carry the requested ID; a mismatch is
                            // treated the same as no row and returns null.
                            int readPrintedLabelId = (int)dataReader.GetValue(0);
                            if (readPrintedLabelId != printedLabelId)
                            {
                                return null;
                            }

                            // A DBNull blob fails this cast and ends up in the catch block,
                            // returning null.
                            byte[] imageArray = (byte[])dataReader.GetValue(1);
                            image = imageArray.ConvertBytesToImage();
                            if (image != null)
                            {
                                m_images[printedLabelId] = image;
                            }
                        }
                    }
                }
                // A gen-0 collection runs after each database load to reclaim the temporary blob
                // buffer; cache hits skip it.
                GC.Collect(0);
                return image;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
        #endregion

        #region Fields
        private int fPrintedLabelID;
        private int fPrintJobID;
        private int fPrintedPageNumber;
        private int fLabelNumber;
        private bool fBack;
        private string fTemplate;
        #endregion

        #region Properties
        /// <summary>
        /// Mandatory for Xpo object. This is the primary key.
        /// </summary>
        [KeyAttribute(true)]
        public int PrintedLabelID
        {
            get { return fPrintedLabelID; }
            set { fPrintedLabelID = value; }
        }

        /// <summary>
        /// For PrintJobID filtering.
        /// </summary>
        public int PrintJobID
        {
            get { return fPrintJobID; }
            set { fPrintJobID = value; }
        }

        /// <summary>
        /// Label page number.
        /// </summary>
        public int PrintedPageNumber
        {
            get { return fPrintedPageNumber; }
            set { fPrintedPageNumber = value; }
        }

        /// <summary>
        /// fLabelNumber.
        /// </summary>
        public int LabelNumber
        {
            get { return fLabelNumber; }
            set { fLabelNumber = value; }
        }

        /// <summary>
        /// fBack.
        /// </summary>
        public bool Back
        {
            get { return fBack; }
            set { fBack = value; }
        }

        /// <summary>
        /// TemplateName.
        /// </summary>
        public string TemplateName
        {
            get
            {
                if (string.IsNullOrEmpty(fTemplate))
                {
                    return fTemplate;
                }
                // An empty char array trims trailing whitespace; null and empty values are
                // returned unchanged.
                return fTemplate.TrimEnd(new char[0]);
            }
            set { fTemplate = value; }
        }

        /// <summary>
        /// The image is retrieved from the database and cached.
        /// </summary>
        [NonPersistent]
        public Image Image
        {
            get
            {
                // Every read may hit the database on a cache miss, so reading this property per
                // grid cell can be costly.
                return QueryImage(PrintedLabelID);
            }
        }

        /// <summary>
        /// Is there already an image for this printed label in the cache?
        /// </summary>
        [NonPersistent]
        public bool IsImageCached
        {
            get
            {
                return IsImageInCache(this.PrintedLabelID);
            }
        }
        #endregion

        #region Construction
        public Label(Session session)
            : base(session)
        {
        }
        public Label()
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
