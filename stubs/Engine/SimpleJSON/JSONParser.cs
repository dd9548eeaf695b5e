// Stand-in for SimpleJSON's parser (legacy wiki API): reads JSON into the node tree, also taking unquoted keys and words as the legacy parser did.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SimpleJSON
{
    internal sealed class JSONParser
    {
        private static readonly Regex _strictNumber = new Regex(@"^-?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?$", RegexOptions.CultureInvariant);

        private readonly string _text;
        private int _pos;

        private JSONParser(string text)
        {
            _text = text;
        }

        // Empty input gives null, as the legacy parser did.
        internal static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            var parser = new JSONParser(text);
            JSONNode result = parser.ReadValue();
            parser.SkipWhitespace();
            if (parser._pos < text.Length)
            {
                throw parser.Error("unexpected text after the value");
            }
            return result;
        }

        private JSONNode ReadValue()
        {
            SkipWhitespace();
            if (_pos >= _text.Length)
            {
                throw Error("unexpected end");
            }
            char c = _text[_pos];
            switch (c)
            {
                case '{':
                    return ReadObject();
                case '[':
                    return ReadArray();
                case '"':
                case '\'':
                    return new JSONData(ReadQuoted(), JSONData.Kind.String);
                default:
                    return ReadWord();
            }
        }

        private JSONNode ReadObject()
        {
            var result = new JSONClass();
            _pos++;
            while (true)
            {
                SkipWhitespace();
                if (Peek() == '}')
                {
                    _pos++;
                    return result;
                }
                string key = Peek() == '"' || Peek() == '\'' ? ReadQuoted() : ReadBareWord();
                SkipWhitespace();
                Expect(':');
                result[key] = ReadValue();
                SkipWhitespace();
                char next = Peek();
                _pos++;
                if (next == '}')
                {
                    return result;
                }
                if (next != ',')
                {
                    throw Error("expected ',' or '}'");
                }
            }
        }

        private JSONNode ReadArray()
        {
            var result = new JSONArray();
            _pos++;
            while (true)
            {
                SkipWhitespace();
                if (Peek() == ']')
                {
                    _pos++;
                    return result;
                }
                result.Add(ReadValue());
                SkipWhitespace();
                char next = Peek();
                _pos++;
                if (next == ']')
                {
                    return result;
                }
                if (next != ',')
                {
                    throw Error("expected ',' or ']'");
                }
            }
        }

        private string ReadQuoted()
        {
            char quote = _text[_pos++];
            var builder = new StringBuilder();
            while (true)
            {
                if (_pos >= _text.Length)
                {
                    throw Error("unterminated string");
                }
                char c = _text[_pos++];
                if (c == quote)
                {
                    return builder.ToString();
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                if (_pos >= _text.Length)
                {
                    throw Error("unterminated escape");
                }
                char e = _text[_pos++];
                switch (e)
                {
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'u':
                        if (_pos + 4 > _text.Length)
                        {
                            throw Error("bad \\u escape");
                        }
                        builder.Append((char)int.Parse(_text.Substring(_pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        _pos += 4;
                        break;
                    default: builder.Append(e); break;
                }
            }
        }

        private JSONNode ReadWord()
        {
            string word = ReadBareWord();
            switch (word)
            {
                case "true":
                case "false":
                    return new JSONData(word, JSONData.Kind.Bool);
                case "null":
                    return JSONData.Null();
            }
            if (_strictNumber.IsMatch(word))
            {
                return new JSONData(word, JSONData.Kind.Number);
            }
            return new JSONData(word, JSONData.Kind.String);
        }

        private string ReadBareWord()
        {
            int start = _pos;
            while (_pos < _text.Length)
            {
                char c = _text[_pos];
                if (c == ',' || c == ':' || c == '}' || c == ']' || c == '{' || c == '[' || char.IsWhiteSpace(c))
                {
                    break;
                }
                _pos++;
            }
            if (_pos == start)
            {
                throw Error("expected a value");
            }
            return _text.Substring(start, _pos - start);
        }

        private void SkipWhitespace()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
            {
                _pos++;
            }
        }

        private char Peek()
        {
            if (_pos >= _text.Length)
            {
                throw Error("unexpected end");
            }
            return _text[_pos];
        }

        private void Expect(char c)
        {
            if (Peek() != c)
            {
                throw Error("expected '" + c + "'");
            }
            _pos++;
        }

        /// <summary>
        /// Errors are FormatException with a position here, whereas the legacy parser throws a
        /// plain Exception with its own messages.
        /// </summary>
        private Exception Error(string what)
        {
            return new FormatException("JSON Parse: " + what + " at position " + _pos);
        }
    }
}
