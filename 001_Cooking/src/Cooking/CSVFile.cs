/*
 * Loads a localized CSV text asset and hands out its lines one at a time in the current language.
 * The first row names the language columns, and each later row holds one line in every language.
 * Load must run first: it builds the header map and the row array and may shuffle the rows. After
 * that, currentIndex is the cursor that AddCurrentIndexUntil and GetNextLine both advance.
 */
using System.Collections.Generic;

using UnityEngine;
using I2.Loc;

using Cooking;

namespace Cooking
{
    [System.Serializable]
    public class CSVFile
    {
        public TextAsset file;
        public bool randomize = true;
        public bool loop;

        protected Dictionary<string, int> langToIndex;
        public string[][] lines;
        public int currentIndex = 0;

        public void Load()
        {
            langToIndex = new Dictionary<string, int>();
            var data = LocalizationReader.ReadCSV(file.text, ',');
            
            var title = data[0];
            for(int i = 0; i < title.Length; i++)
            {
                // If a header appears in two columns, the later column wins.
                langToIndex[title[i]] = i;
            }

            lines = new string[data.Count - 1][];
            for(int i = 1; i < data.Count; i++)
            {
                lines[i-1] = data[i];
            }

            // Rows are shuffled only when randomize is on and the game config does not ask for
            // replies in order.
            if (randomize && !GameManager.GameConfig.replyFollowOrder) RandomHelper.Shuffle(lines);
        }

        /// <summary>
        /// Skips rows until the predicate accepts one and returns its index without using that row
        /// up; if no row matches, the result equals lines.Length.
        /// </summary>
        public int AddCurrentIndexUntil(System.Predicate<string[]> predicator)
        {
            while (currentIndex < lines.Length)
            {
                if (predicator(this.lines[currentIndex]))
                {
                    break;
                }
                currentIndex++;
            }

            return currentIndex;
        }

        public string GetNextLine()
        {
            if (currentIndex >= lines.Length)
            {
                if (loop)
                {
                    // With 5 rows, a cursor of 5 wraps to 0. Without loop, null tells the caller
                    // the rows have run out.
                    currentIndex %= lines.Length;
                }
                else
                {
                    return null;
                }
            }

            // The cursor moves on before the language check, so an unsupported language still uses
            // up a row.
            var line = lines[currentIndex++];
            var langCode = LocalizationManager.CurrentLanguageCode;
            if (!langToIndex.ContainsKey(langCode))
            {
                Debug.LogError(langCode + " is not supported in " + file.name);
                return "ERROR, unknown language";
            }
            
            return line[langToIndex[langCode]];
        }

    }
}
