// Stand-in for SimpleJSON's JSONNode (legacy wiki API): base of the JSON tree; missing keys read as empty and equal null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        internal const string Indent = "   ";

        /// <summary>
        /// Indexing a node that is not an array or object gives a detached node that equals null,
        /// whereas the legacy library returns null itself.
        /// </summary>
        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(null, null); }
            set { }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(null, null); }
            set { }
        }

        public virtual string Value
        {
            get { return string.Empty; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<JSONNode> Children
        {
            get { yield break; }
        }

        /// <summary>
        /// Text like "1.5" gives 1 here through the number fallback; the legacy library gives 0
        /// when int.TryParse fails.
        /// </summary>
        public virtual int AsInt
        {
            get
            {
                string text = Value;
                int result;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                {
                    return result;
                }
                double number;
                if (TryParseNumber(text, out number) && number >= int.MinValue && number <= int.MaxValue)
                {
                    return (int)number;
                }
                return 0;
            }
        }

        public virtual float AsFloat
        {
            get
            {
                double number;
                return TryParseNumber(Value, out number) ? (float)number : 0f;
            }
        }

        /// <summary>
        /// Numeric text counts here, so "0" gives false; the legacy library gives true for any
        /// non-empty text that is not a boolean.
        /// </summary>
        public virtual bool AsBool
        {
            get
            {
                string text = Value;
                bool result;
                if (bool.TryParse(text, out result))
                {
                    return result;
                }
                double number;
                if (TryParseNumber(text, out number))
                {
                    return number != 0;
                }
                return !string.IsNullOrEmpty(text);
            }
        }

        internal virtual bool IsNullLike
        {
            get { return false; }
        }

        public virtual void Add(JSONNode aItem)
        {
        }

        public static JSONNode Parse(string aJSON)
        {
            return JSONParser.Parse(aJSON);
        }

        /// <summary>
        /// The UTF-8 JSON text is encoded here; the legacy library base64s its own binary stream,
        /// so strings from the two cannot be exchanged.
        /// </summary>
        public string SaveToBase64()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(ToString()));
        }

        public static JSONNode LoadFromBase64(string aBase64)
        {
            return Parse(Encoding.UTF8.GetString(Convert.FromBase64String(aBase64)));
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            Write(builder, null);
            return builder.ToString();
        }

        public string ToString(string aPrefix)
        {
            var builder = new StringBuilder();
            Write(builder, aPrefix ?? string.Empty);
            return builder.ToString();
        }

        // A null prefix writes compact JSON; otherwise one member per line, indented from the prefix.
        internal abstract void Write(StringBuilder builder, string prefix);

        internal static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        private static bool TryParseNumber(string text, out double number)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number);
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s ?? string.Empty);
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (b == null)
            {
                return ReferenceEquals(a, null) || a.IsNullLike;
            }
            if (ReferenceEquals(a, null))
            {
                var other = b as JSONNode;
                return !ReferenceEquals(other, null) && other.IsNullLike;
            }
            return false;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
