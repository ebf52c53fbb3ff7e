// Stands in for DevExpress.Data: the criteria language (parse, text, in-memory evaluation, SQL WHERE) and IListServer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
    /// <summary>A list whose rows are fetched with a filter and sort order applied by the source.</summary>
    public interface IListServer : IList
    {
        void Apply(CriteriaOperator filterCriteria, ICollection<Xpo.ServerModeOrderDescriptor> sortInfo, int groupCount, ICollection groupSummaryInfo, ICollection totalSummaryInfo);
    }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// DevExpress's BinaryOperatorType also has arithmetic and bitwise kinds such as Plus, Multiply
    /// and BitwiseAnd; this stub has only the comparisons and Like.
    /// </summary>
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like }
    public enum GroupOperatorType { And, Or }
    /// <summary>
    /// DevExpress's UnaryOperatorType also has Plus and BitwiseNot, which this stub does not have.
    /// </summary>
    public enum UnaryOperatorType { Not, IsNull, Minus }

    public abstract class CriteriaOperator
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Parses criteria text; each '?' takes the next of the parameters. Empty text gives null.</summary>
        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            return string.IsNullOrWhiteSpace(criteria) ? null : new CriteriaParser(criteria, parameters ?? new object[0]).ParseAll();
        }

        /// <summary>The value of the criteria for one row; the function gives a property's value by name.</summary>
        public abstract object Evaluate(Func<string, object> property);

        /// <summary>SQL text of the criteria; column gives a property's column, values are added to args as @pN parameters.</summary>
        public abstract string ToSql(Func<string, string> column, IList<object> args);

        internal virtual CriteriaOperator[] Operands { get { return new CriteriaOperator[0]; } }

        /// <summary>Names of all properties the criteria reads.</summary>
        public IEnumerable<string> GetPropertyNames()
        {
            OperandProperty p = this as OperandProperty;
            return p != null ? new[] { p.PropertyName } : Operands.Where(o => !ReferenceEquals(o, null)).SelectMany(o => o.GetPropertyNames());
        }

        internal string Wrapped { get { return this is GroupOperator ? "(" + this + ")" : ToString(); } }

        internal static string ValueText(object v)
        {
            if (v == null) return "Null";
            if (v is string || v is Guid) return "'" + v.ToString().Replace("'", "''") + "'";
            if (v is DateTime) return "#" + ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", Inv) + "#";
            if (v is bool) return (bool)v ? "True" : "False";
            if (v is Enum) return Convert.ToInt64(v).ToString(Inv);
            return Convert.ToString(v, Inv);
        }

        internal static bool IsNumber(object o)
        {
            IConvertible c = o as IConvertible;
            return c != null && c.GetTypeCode() >= TypeCode.Boolean && c.GetTypeCode() <= TypeCode.Decimal && c.GetTypeCode() != TypeCode.Char;
        }

        internal static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (IsNumber(a) && IsNumber(b))
            {
                try { return Convert.ToDecimal(a, Inv).CompareTo(Convert.ToDecimal(b, Inv)); }
                catch (OverflowException) { return Convert.ToDouble(a, Inv).CompareTo(Convert.ToDouble(b, Inv)); }
            }
            if (a is DateTime && b is DateTime) return ((DateTime)a).CompareTo((DateTime)b);
            return string.CompareOrdinal(Convert.ToString(a, Inv), Convert.ToString(b, Inv));
        }

        internal static bool IsTrue(object o) { return o is bool && (bool)o; }
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; }
        public override object Evaluate(Func<string, object> property) { return property(PropertyName); }
        public override string ToSql(Func<string, string> column, IList<object> args) { return column(PropertyName); }
        public override string ToString() { return "[" + PropertyName + "]"; }
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value) { Value = value; }
        public object Value { get; }
        public override object Evaluate(Func<string, object> property) { return Value; }
        public override string ToSql(Func<string, string> column, IList<object> args)
        {
            args.Add(Value ?? DBNull.Value);
            return "@p" + (args.Count - 1);
        }
        public override string ToString() { return ValueText(Value); }
    }

    public class BinaryOperator : CriteriaOperator
    {
        static readonly string[] Texts = { "=", "<>", ">", "<", "<=", ">=", "Like" };
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type) { LeftOperand = left; RightOperand = right; OperatorType = type; }
        public BinaryOperator(string propertyName, object value) : this(new OperandProperty(propertyName), new OperandValue(value), BinaryOperatorType.Equal) { }
        public CriteriaOperator LeftOperand { get; }
        public CriteriaOperator RightOperand { get; }
        public BinaryOperatorType OperatorType { get; }
        internal override CriteriaOperator[] Operands { get { return new[] { LeftOperand, RightOperand }; } }

        public override object Evaluate(Func<string, object> property)
        {
            object l = LeftOperand.Evaluate(property), r = RightOperand.Evaluate(property);
            if (OperatorType == BinaryOperatorType.Like)
                return l != null && r != null && Regex.IsMatch(l.ToString(), "^" + Regex.Escape(r.ToString()).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if ((l == null || r == null) && OperatorType != BinaryOperatorType.Equal && OperatorType != BinaryOperatorType.NotEqual) return false;
            int c = Compare(l, r);
            switch (OperatorType)
            {
                case BinaryOperatorType.Equal: return c == 0;
                case BinaryOperatorType.NotEqual: return c != 0;
                case BinaryOperatorType.Greater: return c > 0;
                case BinaryOperatorType.Less: return c < 0;
                case BinaryOperatorType.LessOrEqual: return c <= 0;
                default: return c >= 0;
            }
        }

        public override string ToSql(Func<string, string> column, IList<object> args)
        {
            OperandValue v = RightOperand as OperandValue;
            if (v != null && v.Value == null && OperatorType <= BinaryOperatorType.NotEqual)
                return "(" + LeftOperand.ToSql(column, args) + (OperatorType == BinaryOperatorType.Equal ? " IS NULL)" : " IS NOT NULL)");
            return "(" + LeftOperand.ToSql(column, args) + " " + Texts[(int)OperatorType].ToUpperInvariant() + " " + RightOperand.ToSql(column, args) + ")";
        }

        public override string ToString() { return LeftOperand.Wrapped + " " + Texts[(int)OperatorType] + " " + RightOperand.Wrapped; }
    }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands2 = operands.Where(o => !ReferenceEquals(o, null)).ToList(); }
        public GroupOperatorType OperatorType { get; }
        List<CriteriaOperator> Operands2;
        public IList<CriteriaOperator> OperandsList { get { return Operands2; } }
        internal override CriteriaOperator[] Operands { get { return Operands2.ToArray(); } }

        public override object Evaluate(Func<string, object> property)
        {
            return OperatorType == GroupOperatorType.And ? Operands2.All(o => IsTrue(o.Evaluate(property))) : Operands2.Any(o => IsTrue(o.Evaluate(property)));
        }

        public override string ToSql(Func<string, string> column, IList<object> args)
        {
            if (Operands2.Count == 0) return OperatorType == GroupOperatorType.And ? "(1=1)" : "(1=0)";
            return "(" + string.Join(OperatorType == GroupOperatorType.And ? " AND " : " OR ", Operands2.Select(o => o.ToSql(column, args)).ToArray()) + ")";
        }

        public override string ToString() { return string.Join(OperatorType == GroupOperatorType.And ? " And " : " Or ", Operands2.Select(o => o.Wrapped).ToArray()); }
    }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand) { OperatorType = type; Operand = operand; }
        public UnaryOperatorType OperatorType { get; }
        public CriteriaOperator Operand { get; }
        internal override CriteriaOperator[] Operands { get { return new[] { Operand }; } }

        public override object Evaluate(Func<string, object> property)
        {
            object v = Operand.Evaluate(property);
            if (OperatorType == UnaryOperatorType.IsNull) return v == null;
            if (OperatorType == UnaryOperatorType.Not) return !IsTrue(v);
            return v == null ? null : (object)(-Convert.ToDecimal(v, CultureInfo.InvariantCulture));
        }

        public override string ToSql(Func<string, string> column, IList<object> args)
        {
            string s = Operand.ToSql(column, args);
            return OperatorType == UnaryOperatorType.IsNull ? "(" + s + " IS NULL)" : OperatorType == UnaryOperatorType.Not ? "(NOT " + s + ")" : "(-" + s + ")";
        }

        public override string ToString()
        {
            return OperatorType == UnaryOperatorType.IsNull ? Operand.Wrapped + " Is Null" : OperatorType == UnaryOperatorType.Not ? "Not (" + Operand + ")" : "-" + Operand.Wrapped;
        }
    }

    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator(CriteriaOperator test, CriteriaOperator begin, CriteriaOperator end) { TestExpression = test; BeginExpression = begin; EndExpression = end; }
        public CriteriaOperator TestExpression { get; }
        public CriteriaOperator BeginExpression { get; }
        public CriteriaOperator EndExpression { get; }
        internal override CriteriaOperator[] Operands { get { return new[] { TestExpression, BeginExpression, EndExpression }; } }

        public override object Evaluate(Func<string, object> property)
        {
            object v = TestExpression.Evaluate(property);
            return v != null && Compare(v, BeginExpression.Evaluate(property)) >= 0 && Compare(v, EndExpression.Evaluate(property)) <= 0;
        }

        public override string ToSql(Func<string, string> column, IList<object> args)
        {
            return "(" + TestExpression.ToSql(column, args) + " BETWEEN " + BeginExpression.ToSql(column, args) + " AND " + EndExpression.ToSql(column, args) + ")";
        }

        public override string ToString() { return TestExpression.Wrapped + " Between(" + BeginExpression + ", " + EndExpression + ")"; }
    }

    public class InOperator : CriteriaOperator
    {
        public InOperator(CriteriaOperator left, params CriteriaOperator[] operands) { LeftOperand = left; List = operands; }
        public CriteriaOperator LeftOperand { get; }
        public CriteriaOperator[] List { get; }
        internal override CriteriaOperator[] Operands { get { return new[] { LeftOperand }.Concat(List).ToArray(); } }

        public override object Evaluate(Func<string, object> property)
        {
            object v = LeftOperand.Evaluate(property);
            return List.Any(o => Compare(v, o.Evaluate(property)) == 0);
        }

        public override string ToSql(Func<string, string> column, IList<object> args)
        {
            if (List.Length == 0) return "(1=0)";
            return "(" + LeftOperand.ToSql(column, args) + " IN (" + string.Join(", ", List.Select(o => o.ToSql(column, args)).ToArray()) + "))";
        }

        public override string ToString() { return LeftOperand.Wrapped + " In (" + string.Join(", ", List.Select(o => o.ToString()).ToArray()) + ")"; }
    }

    /// <summary>Functions: Contains, StartsWith, EndsWith (text), IsNullOrEmpty.</summary>
    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(string name, params CriteriaOperator[] operands) { Name = name; Args = operands; }
        public string Name { get; }
        public CriteriaOperator[] Args { get; }
        internal override CriteriaOperator[] Operands { get { return Args; } }

        public override object Evaluate(Func<string, object> property)
        {
            object[] a = Args.Select(o => o.Evaluate(property)).ToArray();
            string s = a.Length > 0 && a[0] != null ? Convert.ToString(a[0], CultureInfo.InvariantCulture) : null;
            string t = a.Length > 1 && a[1] != null ? Convert.ToString(a[1], CultureInfo.InvariantCulture) : null;
            switch (Name.ToLowerInvariant())
            {
                case "contains": return s != null && t != null && s.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0;
                case "startswith": return s != null && t != null && s.StartsWith(t, StringComparison.OrdinalIgnoreCase);
                case "endswith": return s != null && t != null && s.EndsWith(t, StringComparison.OrdinalIgnoreCase);
                case "isnullorempty": return string.IsNullOrEmpty(s);
                // Any other function name throws NotSupportedException in this stub, whereas the
                // DevExpress criteria language also evaluates functions such as Len, Upper, Trim
                // and Iif.
                default: throw new NotSupportedException("Criteria function " + Name);
            }
        }

        public override string ToSql(Func<string, string> column, IList<object> args)
        {
            string[] a = Args.Select(o => o.ToSql(column, args)).ToArray();
            switch (Name.ToLowerInvariant())
            {
                case "contains": return "(" + a[0] + " LIKE '%' + " + Literal(a[1]) + " + '%')";
                case "startswith": return "(" + a[0] + " LIKE " + Literal(a[1]) + " + '%')";
                case "endswith": return "(" + a[0] + " LIKE '%' + " + Literal(a[1]) + ")";
                case "isnullorempty": return "(" + a[0] + " IS NULL OR " + a[0] + " = '')";
                default: throw new NotSupportedException("Criteria function " + Name);
            }
        }

        public override string ToString() { return Name + "(" + string.Join(", ", Args.Select(o => o.ToString()).ToArray()) + ")"; }

        /// <summary>A LIKE pattern matching the text as it is: its wildcards [, % and _ are bracketed.</summary>
        static string Literal(string sql) { return "REPLACE(REPLACE(REPLACE(" + sql + ", '[', '[[]'), '%', '[%]'), '_', '[_]')"; }
    }

    /// <summary>Recursive-descent parser: Or, And, Not, comparisons (= &lt;&gt; &lt; &gt; Like Between In Is Null), unary minus, operands.</summary>
    class CriteriaParser
    {
        readonly List<string> m_tokens = new List<string>();
        readonly object[] m_parameters;
        int m_pos, m_param;

        public CriteriaParser(string text, object[] parameters)
        {
            m_parameters = parameters;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '[') i = End(text, i, ']');
                else if (c == '#') i = End(text, i, '#');
                else if (c == '\'')
                {
                    i++;
                    while (i < text.Length && (text[i] != '\'' || (i + 1 < text.Length && text[i + 1] == '\''))) i += text[i] == '\'' ? 2 : 1;
                    i++;
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '.')) i++;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.')) i++;
                }
                else if (i + 1 < text.Length && new[] { "<>", "<=", ">=", "==", "!=", "&&", "||" }.Contains(text.Substring(i, 2))) i += 2;
                else i++;
                if (i > text.Length) throw new FormatException("Unclosed token in criteria: " + text);
                m_tokens.Add(text.Substring(start, i - start));
            }
        }

        static int End(string text, int i, char close)
        {
            int j = text.IndexOf(close, i + 1);
            return j < 0 ? text.Length + 1 : j + 1;
        }

        string Peek { get { return m_pos < m_tokens.Count ? m_tokens[m_pos] : null; } }
        bool Is(params string[] words) { return Peek != null && words.Any(w => string.Equals(w, Peek, StringComparison.OrdinalIgnoreCase)); }
        bool Take(params string[] words) { if (!Is(words)) return false; m_pos++; return true; }
        void Expect(string word) { if (!Take(word)) throw new FormatException("Criteria: '" + word + "' expected at '" + Peek + "'"); }

        public CriteriaOperator ParseAll()
        {
            CriteriaOperator result = ParseOr();
            if (Peek != null) throw new FormatException("Criteria: unexpected '" + Peek + "'");
            return result;
        }

        CriteriaOperator ParseOr()
        {
            List<CriteriaOperator> list = new List<CriteriaOperator> { ParseAnd() };
            while (Take("Or", "||")) list.Add(ParseAnd());
            return list.Count == 1 ? list[0] : new GroupOperator(GroupOperatorType.Or, list.ToArray());
        }

        CriteriaOperator ParseAnd()
        {
            List<CriteriaOperator> list = new List<CriteriaOperator> { ParseNot() };
            while (Take("And", "&&")) list.Add(ParseNot());
            return list.Count == 1 ? list[0] : new GroupOperator(GroupOperatorType.And, list.ToArray());
        }

        CriteriaOperator ParseNot()
        {
            return Take("Not", "!") ? new UnaryOperator(UnaryOperatorType.Not, ParseNot()) : ParseCompare();
        }

        CriteriaOperator ParseCompare()
        {
            CriteriaOperator left = ParseUnary();
            string[] ops = { "=", "<>", ">", "<", "<=", ">=", "Like" };
            int index = Array.FindIndex(ops, o => Is(o));
            if (index >= 0 || Is("==", "!="))
            {
                BinaryOperatorType type = index >= 0 ? (BinaryOperatorType)index : Is("==") ? BinaryOperatorType.Equal : BinaryOperatorType.NotEqual;
                m_pos++;
                return new BinaryOperator(left, ParseUnary(), type);
            }
            if (Take("Between"))
            {
                Expect("(");
                CriteriaOperator begin = ParseOr();
                Expect(",");
                CriteriaOperator end = ParseOr();
                Expect(")");
                return new BetweenOperator(left, begin, end);
            }
            if (Take("In"))
            {
                Expect("(");
                List<CriteriaOperator> list = new List<CriteriaOperator>();
                if (!Is(")")) do list.Add(ParseOr()); while (Take(","));
                Expect(")");
                return new InOperator(left, list.ToArray());
            }
            if (Take("Is"))
            {
                bool not = Take("Not");
                Expect("Null");
                CriteriaOperator isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
                return not ? new UnaryOperator(UnaryOperatorType.Not, isNull) : isNull;
            }
            return left;
        }

        /// <summary>
        /// A '-' is read only as a prefix here, and no binary +, -, * or / is parsed. Text such as
        /// [A] - 1 therefore fails with an unexpected-token error, while DevExpress parses these
        /// arithmetic operators.
        /// </summary>
        CriteriaOperator ParseUnary()
        {
            if (Take("-"))
            {
                CriteriaOperator operand = ParseUnary();
                OperandValue v = operand as OperandValue;
                if (v != null && CriteriaOperator.IsNumber(v.Value))
                    return new OperandValue(v.Value is long ? -(long)v.Value : v.Value is int ? -(int)v.Value : v.Value is double ? -(double)v.Value : (object)(-Convert.ToDecimal(v.Value)));
                return new UnaryOperator(UnaryOperatorType.Minus, operand);
            }
            return ParsePrimary();
        }

        CriteriaOperator ParsePrimary()
        {
            string t = Peek;
            if (t == null) throw new FormatException("Criteria: unexpected end");
            m_pos++;
            if (t == "(")
            {
                CriteriaOperator inner = ParseOr();
                Expect(")");
                return inner;
            }
            if (t == "?")
            {
                if (m_param >= m_parameters.Length) throw new FormatException("Criteria: too few parameters");
                return new OperandValue(m_parameters[m_param++]);
            }
            if (t[0] == '[') return new OperandProperty(t.Substring(1, t.Length - 2));
            if (t[0] == '\'') return new OperandValue(t.Substring(1, t.Length - 2).Replace("''", "'"));
            if (t[0] == '#') return new OperandValue(DateTime.Parse(t.Substring(1, t.Length - 2), CultureInfo.InvariantCulture));
            if (char.IsDigit(t[0]) || t[0] == '.') return new OperandValue(Number(t));
            if (char.IsLetter(t[0]) || t[0] == '_')
            {
                if (string.Equals(t, "True", StringComparison.OrdinalIgnoreCase)) return new OperandValue(true);
                if (string.Equals(t, "False", StringComparison.OrdinalIgnoreCase)) return new OperandValue(false);
                if (string.Equals(t, "Null", StringComparison.OrdinalIgnoreCase)) return new OperandValue(null);
                if (!Take("(")) return new OperandProperty(t);
                List<CriteriaOperator> args = new List<CriteriaOperator>();
                if (!Is(")")) do args.Add(ParseOr()); while (Take(","));
                Expect(")");
                // DevExpress evaluates IsNull with two arguments as the first value, or the second
                // when the first is null. Here it stays a FunctionOperator, whose Evaluate and
                // ToSql throw NotSupportedException for that name.
                if (string.Equals(t, "IsNull", StringComparison.OrdinalIgnoreCase) && args.Count == 1) return new UnaryOperator(UnaryOperatorType.IsNull, args[0]);
                return new FunctionOperator(t, args.ToArray());
            }
            throw new FormatException("Criteria: unexpected '" + t + "'");
        }

        static object Number(string t)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            char suffix = char.ToLowerInvariant(t[t.Length - 1]);
            string digits = char.IsLetter(suffix) ? t.Substring(0, t.Length - 1) : t;
            if (suffix == 'm') return decimal.Parse(digits, inv);
            if (suffix == 'f' || suffix == 'd' || digits.Contains(".")) return double.Parse(digits, inv);
            long l = long.Parse(digits, inv);
            return suffix == 'l' || l > int.MaxValue || l < int.MinValue ? (object)l : (int)l;
        }
    }
}
