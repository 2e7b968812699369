// Stand-in for the SmartLocalization plug-in's LanguageManager (namespace SmartLocalization): looks up the
// text of a key in the language file that ships with the game, Resources/Localization/en.json beside the
// program (a flat JSON object {"key": "text"}). A key the file does not hold answers with the key itself.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager instance;

        private readonly Dictionary<string, string> texts;

        private LanguageManager(Dictionary<string, string> texts)
        {
            this.texts = texts;
        }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var file = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "en.json");
                    instance = new LanguageManager(JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)));
                }
                return instance;
            }
        }

        public string GetTextValue(string key)
        {
            string text;
            if (key != null && texts.TryGetValue(key, out text)) return text;
            return key;
        }
    }
}
