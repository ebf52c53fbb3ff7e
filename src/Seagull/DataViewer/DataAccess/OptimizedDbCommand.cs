/*
 * Wraps an IDbCommand created by a connection and appends a SQL Server join hint to its text
 * before the inner command receives it. Setting CommandText runs the text through a table of
 * regular expressions, and the first key found to match picks a handler that appends one OPTION
 * (HASH/LOOP/MERGE JOIN) clause. Wrappers are pooled in a static stack: GetInstance pops or
 * creates one and gives it a fresh inner command, and Dispose disposes that command and pushes the
 * wrapper back. The remaining static members write a query log to a file, and calls to them are
 * dropped unless DEBUG is defined where they are called.
 */
#region

using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

#endregion

namespace Seagull.DataViewer.DataAccess
{
    public class OptimizedDbCommand : IDbCommand
    {
        private static readonly string HashJoinHint;
        private static readonly string LoopJoinHint;
        private static readonly string MergeJoinHint;
        /// <summary>
        /// Pool of idle wrappers shared across threads; every access locks on the stack itself.
        /// </summary>
        private static Stack<OptimizedDbCommand> m_instances = new Stack<OptimizedDbCommand>();

        /// <summary>
        /// Only the pop happens under the lock; the popped wrapper is then owned by this caller
        /// alone, so its inner command can be assigned outside the lock.
        /// </summary>
        public static OptimizedDbCommand GetInstance(IDbConnection connection)
        {
            OptimizedDbCommand instance = null;

            lock (m_instances)
            {
                if (m_instances.Count > 0)
                {
                    instance = m_instances.Pop();
                }
            }

            if (instance == null)
            {
                instance = new OptimizedDbCommand();
            }

            // Each use gets a new inner command from the given connection, so no text, parameters
            // or transaction carry over from the wrapper's previous use.
            instance.Command = connection.CreateCommand();

            return instance;
        }

        private static void Recycle(OptimizedDbCommand instance)
        {
            lock (m_instances)
            {
                m_instances.Push(instance);
            }
        }

        private static readonly string FileName = "QueryOutput.txt";

        /// <summary>
        /// The static constructor sets the hint strings and builds the handler table before any
        /// instance can set CommandText.
        /// </summary>
        static OptimizedDbCommand()
        {
            // The leading space keeps the OPTION clause apart from the last token of the query
            // text.
            HashJoinHint = " OPTION (HASH JOIN)";
            LoopJoinHint = " OPTION (LOOP JOIN)";
            MergeJoinHint = " OPTION (MERGE JOIN)";

            InitializeExpressions();
        }

        private static bool m_logEnabled = true;
        private static StreamWriter m_writer = null;

        [Conditional("DEBUG")]
        public static void EnableLogging(bool enable)
        {
            try
            {
                m_logEnabled = enable;
            }
            catch
            {
            }
        }

        [Conditional("DEBUG")]
        static void Open()
        {
            try
            {
                // Creates or overwrites QueryOutput.txt in the working directory; if that fails,
                // m_writer stays null and LogString writes nothing.
                m_writer = new StreamWriter(FileName);
            }
            catch
            {
            }
        }

        [Conditional("DEBUG")]
        public static void ResetLog()
        {
        }

        [Conditional("DEBUG")]
        public static void Close()
        {
            try
            {
                if (m_writer != null)
                {
                    m_writer.Flush();
                    m_writer.Close();
                    m_writer.Dispose();
                }
            }
            catch
            {
            }
        }

        [Conditional("DEBUG")]
        public static void LogString(string s)
        {
            try
            {
                if (m_logEnabled == false)
                {
                    return;
                }

                if (m_writer == null)
                {
                    return;
                }

                // Each entry ends with "~" and is flushed immediately, so the file is complete up
                // to the last logged query.
                m_writer.WriteLine(s + "~");
                m_writer.Flush();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps an unanchored, case-sensitive pattern to the rewrite applied when it matches
        /// anywhere in the command text.
        /// </summary>
        private static Dictionary<Regex, DelegateStringModifier> m_handlers = new Dictionary<Regex, DelegateStringModifier>();

        private static string FilterCommandText(string text)
        {
            // Stops at the first match, so at most one hint is appended even when several patterns
            // match.
            foreach (Regex expression in m_handlers.Keys)
            {
                if (expression.IsMatch(text))
                {
                    DelegateStringModifier handler = m_handlers[expression];
                    return handler(text);
                }
            }

            return text;
        }

        private static void InitializeExpressions()
        {
            DelegateStringModifier useLoopJoinHandler = new DelegateStringModifier(AddLoopJoinHint);
            DelegateStringModifier useHashJoinHandler = new DelegateStringModifier(AddHashJoinHint);
            DelegateStringModifier useMergeJoinHandler = new DelegateStringModifier(AddMergeJoinHint);

            m_handlers.Add(new Regex("INFORMATION_SCHEMA.TABLES"), useHashJoinHandler);

            // "MessagesView" also matches inside "PrintMessagesView", so a query on either view
            // gets " OPTION (LOOP JOIN)".
            m_handlers.Add(new Regex("PrintJobsDetailsView"), useLoopJoinHandler);
            m_handlers.Add(new Regex("MessagesView"), useLoopJoinHandler);
            m_handlers.Add(new Regex("PrintMessagesView"), useLoopJoinHandler);
            m_handlers.Add(new Regex("ObjectsView"), useLoopJoinHandler);
            m_handlers.Add(new Regex("PreviewInfoView"), useMergeJoinHandler);
        }

        private static string AddLoopJoinHint(string input)
        {
            return input + LoopJoinHint;
        }

        private static string AddHashJoinHint(string input)
        {
            return input + HashJoinHint;
        }

        private static string AddMergeJoinHint(string input)
        {
            return input + MergeJoinHint;
        }

        /// <summary>
        /// Protected, so new wrappers come from GetInstance or a subclass.
        /// </summary>
        protected OptimizedDbCommand()
        {
        }

        protected IDbCommand Command
        {
            set { m_command = value; }
        }

        /// <summary>
        /// Joins parameter values, each followed by a comma, and prefixes a backtick when there are
        /// any; for values 5 and "abc" it gives "`5,abc,", and with no parameters it gives "".
        /// </summary>
        private string CreateParameterString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (IDbDataParameter param in this.Parameters)
            {
                builder.Append(param.Value.ToString() + ",");
            }

            if (builder.ToString() != "")
            {
                builder.Insert(0, "`");
            }
            return builder.ToString();
        }

        [Conditional("DEBUG")]
        void LogThis()
        {
        }

        #region IDbCommand Members

        public string CommandText
        {
            get { return m_command.CommandText; }
            // Filtering happens on set, so the getter returns the hinted text; setting that text
            // again appends a second hint.
            set { m_command.CommandText = OptimizedDbCommand.FilterCommandText(value); }
        }

        public int ExecuteNonQuery()
        {
            return m_command.ExecuteNonQuery();
        }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return m_command.ExecuteReader(behavior);
        }

        public IDataReader ExecuteReader()
        {
            return m_command.ExecuteReader();
        }

        public object ExecuteScalar()
        {
            return m_command.ExecuteScalar();
        }

        public void Cancel()
        {
            m_command.Cancel();
        }

        public int CommandTimeout
        {
            get { return m_command.CommandTimeout; }
            set { m_command.CommandTimeout = value; }
        }

        public CommandType CommandType
        {
            get { return m_command.CommandType; }
            set { m_command.CommandType = value; }
        }

        public IDbConnection Connection
        {
            get { return m_command.Connection; }
            set { m_command.Connection = value; }
        }

        public IDbDataParameter CreateParameter()
        {
            return m_command.CreateParameter();
        }

        public IDataParameterCollection Parameters
        {
            get { return m_command.Parameters; }
        }

        public void Prepare()
        {
            m_command.Prepare();
        }

        public IDbTransaction Transaction
        {
            get { return m_command.Transaction; }
            set { m_command.Transaction = value; }
        }

        public UpdateRowSource UpdatedRowSource
        {
            get { return m_command.UpdatedRowSource; }
            set { m_command.UpdatedRowSource = value; }
        }

        /// <summary>
        /// After this call m_command is null, so the wrapper cannot be used until GetInstance hands
        /// it out again. A second Dispose throws at m_command.Dispose before reaching Recycle, so
        /// the wrapper enters the pool only once.
        /// </summary>
        public void Dispose()
        {
            m_command.Dispose();
            m_command = null;

            OptimizedDbCommand.Recycle(this);
        }

        #endregion

        /// <summary>
        /// Inner command that every IDbCommand member forwards to; it is set by GetInstance and
        /// cleared by Dispose.
        /// </summary>
        private IDbCommand m_command;
    }
}
