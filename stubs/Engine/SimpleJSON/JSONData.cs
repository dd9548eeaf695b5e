// Stand-in for SimpleJSON's JSONData (legacy wiki API): a leaf value that remembers whether it is a string, number, boolean or null.
using System.Text;

namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        internal enum Kind
        {
            String,
            Number,
            Bool,
            Null
        }

        private readonly string _text;
        private readonly Kind _kind;

        public JSONData(string aData)
            : this(aData ?? string.Empty, Kind.String)
        {
        }

        internal JSONData(string text, Kind kind)
        {
            _text = text;
            _kind = kind;
        }

        internal static JSONData Null()
        {
            return new JSONData("null", Kind.Null);
        }

        public override string Value
        {
            get { return _kind == Kind.Null ? string.Empty : _text; }
        }

        internal override bool IsNullLike
        {
            get { return _kind == Kind.Null; }
        }

        /// <summary>
        /// Numbers, booleans and null are written bare here, while the legacy library quotes every
        /// leaf as a string.
        /// </summary>
        internal override void Write(StringBuilder builder, string prefix)
        {
            if (_kind == Kind.String)
            {
                WriteString(builder, _text);
            }
            else
            {
                builder.Append(_text);
            }
        }
    }
}
