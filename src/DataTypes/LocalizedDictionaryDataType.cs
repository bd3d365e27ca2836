using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Sellerix.ByteParser.DataTypes.Generic;
using Sellerix.Logger;

namespace Sellerix.Storage.DataTypes
{
    public class LocalizedDictionaryDataType : DictionaryDataType<Dictionary<string, string>>
    {
        /// <summary>
        /// Nothing is written or read in binary form. The value exists only through CustomParse.
        /// </summary>
        public override byte Size => 0;

        public override void ToByteArray(BinaryWriter writer, object data)
        {
        }

        public override void WriteData(BinaryWriter writer, Dictionary<string, string> data)
        {
        }

        protected override Dictionary<string, string> Read(BinaryReader reader)
        {
            InternalLog.Log.ByLevel(LogLevel.Debug, "LocalizedDictionaryDataType.Read was called! This should never happen");
            return new Dictionary<string, string>();
        }

        public override object ToObject(BinaryReader reader) => "<Localized data>";

        /// <summary>
        /// Parses text such as "EN:Hello RU:Привет" into {EN: "Hello ", RU: "Привет"}. Text before
        /// the first prefix is skipped, and the text after each prefix is kept as is.
        /// </summary>
        public override Dictionary<string, string> CustomParse(string value)
        {
            var pattern = @"([A-Z]{2}):";
            // Because the pattern has a capture group, Split also returns the two-letter codes, so
            // the parts alternate between text and code, the text before the first prefix first.
            var allstrings = Regex.Split(value, pattern);
            var res = new Dictionary<string, string>();
            for (var i = 1; i < allstrings.Length; i++)
            {
                if(string.IsNullOrEmpty(allstrings[i]))
                    continue;
                var key = Regex.Match(allstrings[i], "^[A-Z]{2}");
                if (!key.Success)
                    continue;
                i++;
                // If a code repeats, only its first text is kept; the later text is skipped too.
                if (res.ContainsKey(key.Value))
                    continue;
                // A code at the very end with no text after it is dropped.
                if (i >= allstrings.Length)
                    break;
                res.Add(key.Value, allstrings[i]);
            }
            return res;
        }
    }
}
