/*
 * Turns a list of foods into a taste profile and then into display labels. Evaluate runs at most
 * once per second: it clears the totals, sums each food's size and size-weighted traits, divides
 * most of them by the total size to get averages, and collects per-config figures in foodResults.
 * FormatStatistics and FormatResult only read that state, so they show whatever the last
 * evaluation that ran left behind. FormatResult picks a Chinese or English builder by the current
 * localization language, and each builder returns two label lists whose entries are paired by
 * index.
 */
using Cooking.Account;
using System;
using System.Collections.Generic;
using System.Linq;
using Cyletix.Extensions;
using UnityEngine;

namespace Cooking.Serving
{
    public class FoodEvaluation
    {
        /// <summary>
        /// Only Dish adds the serving-size label and the cooking-method wording; Taste gives the
        /// taste labels and the dish name alone.
        /// </summary>
        public enum FormatType
        {
            Taste,
            Dish
        }

        /// <summary>
        /// When true, Evaluate passes the four smell totals to Watch after each evaluation.
        /// </summary>
        public bool debug;
        /// <summary>
        /// Sum of every food's noRipeSize; it is the divisor for the averages below and is bucketed
        /// into serving-size labels in Dish mode.
        /// </summary>
        public float size;
        /// <summary>
        /// After Evaluate these are size-weighted averages: foods of size 0.1 at 100 and 0.3 at 20
        /// give a temperature of (10 + 6) / 0.4 = 40.
        /// </summary>
        public float temperature;
        public float spicy;
        public float salt;
        public float oil;
        public float soySauce;
        public float blood;
        public float ripe;

        /// <summary>
        /// Time.time of the last evaluation that ran; it starts at 0, so calls during the first
        /// second of play time do nothing, and Clear never resets it.
        /// </summary>
        public float lastEvaluateTime;

        /// <summary>
        /// Smells stay as totals and are never divided by size, so they grow with the amount of
        /// food; garlic and scallion smell add temperature times size only for foods with those
        /// config names.
        /// </summary>
        public float garlicSmell;
        public float scallionSmell;
        public float burningSmell;
        public float sweetSmell;
        public float spicySmell;

        /// <summary>
        /// One entry per distinct FoodConfig; several foods sharing a config add into the same
        /// FoodResult.
        /// </summary>
        public Dictionary<FoodConfig, FoodResult> foodResults = new Dictionary<FoodConfig, FoodResult>();

        /// <summary>
        /// Zeroes every total and empties foodResults, but leaves lastEvaluateTime and debug as
        /// they are.
        /// </summary>
        public void Clear()
        {
            size = 0;
            temperature = 0;
            spicy = 0;
            salt = 0;
            oil = 0;
            soySauce = 0;
            blood = 0;
            ripe = 0;
            garlicSmell = 0;
            scallionSmell = 0;
            burningSmell = 0;
            sweetSmell = 0;
            spicySmell = 0;
            foodResults.Clear();
        }

        public void Evaluate(List<FoodController> foods)
        {
            var now = Time.time;
            // A call at 3.4 after one at 2.9 returns here, leaving the previous figures in place.
            if (now - lastEvaluateTime < 1f) return;
            lastEvaluateTime = now;
            Clear();
            foreach (var food in foods)
            {
                var foodState = food.foodState;
                var foodConfig = food.foodConfig;
                if (!foodResults.ContainsKey(food.foodConfig))
                {
                    foodResults.Add(foodConfig, new FoodResult());
                }
                // This size weights every trait, so a food of size 0 adds nothing to any total.
                var foodSize = foodState.noRipeSize;
                size += foodSize;
                var tempSize = foodState.temperature * foodSize;
                var saltSize = foodState.SaltTaste * foodSize;
                // Spiciness comes from the config's per-size value rather than from the food's
                // state.
                var spicySize = foodConfig.spicyPerSize * foodSize;
                var soySauceSize = foodState.soySauce * foodSize;
                var ripeSize = foodState.ripe * foodSize;
                var burningSize = foodState.burn * foodSize;
                var oilSize = foodState.oil * foodSize;

                temperature += tempSize;
                salt += saltSize;
                spicy += spicySize;
                soySauce += soySauceSize;
                ripe += ripeSize;
                oil += oilSize;
                burningSmell += burningSize;
                blood += foodState.blood * foodSize;
                // Add gets the size and the same size-weighted blood, salt and ripe values that go
                // into the totals; FinishAdding is only called once every food has been added.
                foodResults[foodConfig].Add(foodSize, foodState.blood * foodSize, foodState.SaltTaste * foodSize, foodState.ripe * foodSize);
                // Matches on the config name, not on localizedName.
                switch (food.foodConfig.name)
                {
                    case "Garlic":
                        garlicSmell += tempSize;
                        break;
                    case "Scallion":
                        scallionSmell += tempSize;
                        break;
                }
                // Scaled by this food's own temperature.
                spicySmell += spicySize * foodState.temperature;
            }

            // If foods is empty or every size is 0, size stays 0 and each of these divisions gives
            // NaN.
            temperature /= size;
            salt /= size;
            spicy /= size;
            soySauce /= size;
            blood /= size;
            ripe /= size;
            oil /= size;
            // Runs once per config, after all Add calls for this evaluation.
            foreach (var foodResult in foodResults)
            {
                foodResult.Value.FinishAdding();
            }
            if (debug)
            {
                this.Watch(nameof(spicySmell), spicySmell);
                this.Watch(nameof(garlicSmell), garlicSmell);
                this.Watch(nameof(scallionSmell), scallionSmell);
                this.Watch(nameof(burningSmell), burningSmell);
            }
        }

        /// <summary>
        /// Eight overall lines, then three lines per config labelled with its localizedName.
        /// </summary>
        public string[] FormatStatistics()
        {
            var result = new List<string>
            {
                $"Size: {size}",
                $"temp: {temperature}",
                $"salt: {salt}",
                $"spicy: {spicy}",
                $"oil: {oil}",
                $"soySauce: {soySauce}",
                $"blood: {blood}",
                $"ripe: {ripe}",
            };
            foreach (var foodResult in foodResults)
            {
                var name = foodResult.Key.localizedName;
                var value = foodResult.Value;
                result.Add($"{name}.salt: {value.salt}");
                result.Add($"{name}.blood: {value.blood}");
                result.Add($"{name}.ripe: {value.ripe}");
            }

            return result.ToArray();
        }

        /// <summary>
        /// Only the code "zh-CN" selects the Chinese builder; every other language code uses the
        /// English one.
        /// </summary>
        public (List<string> top, List<string> bottom) FormatResult(FormatType formatType = FormatType.Dish)
        {
            switch (I2.Loc.LocalizationManager.CurrentLanguageCode)
            {
                case "zh-CN":
                    return FormatCNResult(formatType);
                default:
                    return FormatENResult(formatType);
            }
        }

        /// <summary>
        /// Prefixes "Taste/" to form the localization term key.
        /// </summary>
        string T(string term)
        {
            return I2.Loc.LocalizationManager.GetTranslation("Taste/" + term);
        }

        (List<string> top, List<string> bottom) FormatCNResult(FormatType formatType = FormatType.Dish)
        {
            // Every label goes through T, and unlike the English builder there are no temperature
            // labels. Each branch adds one entry to top and one to zhResult, and the later lists
            // get matching entries, so the two returned lists always have the same length.
            var top = new List<string>();
            var midEN = new List<string>();
            var tail = new List<string>();
            var resultTop = new List<string>();
            var zhResult = new List<string>();
            var btmEN = new List<string>();
            var zhTail = new List<string>();
            var resultBottom = new List<string>();
            
            if (formatType == FormatType.Dish)
            {
                // A total size of 0.25 falls to the second branch and adds "For 2 People" to the
                // top line.
                if (size > 0.3f)
                {
                    top.Add(T("For 3 People"));
                    zhResult.Add(T("For 2 People"));
                }
                else if (size > 0.2f)
                {
                    top.Add(T("For 2 People"));
                    zhResult.Add(T("For 1 People"));
                }
                else if (size > 0.1f)
                {
                    top.Add(T("For 1 People"));
                    zhResult.Add(T("For 2 People"));
                }
                else
                {
                    top.Add(T("Appetizer"));
                    zhResult.Add(T("For 1 People"));
                }
            }

            // A spicy average of 1.0 fails the first test and lands in "Very Spicy".
            if (spicy > 1.2f)
            {
                top.Add(T("Super Spicy"));
                zhResult.Add(T("Very Spicy"));
            }
            else if (spicy > 0.8f)
            {
                top.Add(T("Very Spicy"));
                zhResult.Add(T("Spicy"));
            }
            else if (spicy > 0.4f)
            {
                top.Add(T("Spicy"));
                zhResult.Add(T("Mildly Spicy"));
            }
            else
            {
                top.Add(T("Not Spicy"));
                zhResult.Add(T("Mildly Spicy"));
            }

            // The tests run above 0.8, above 0.5, then below 0.1, so a salt of 0.3 ends in the
            // final "Moderately Salty" branch.
            if (salt > 0.8f)
            {
                top.Add(T("Very Salty"));
                zhResult.Add(T("Salty"));
            }
            else if (salt > 0.5f)
            {
                top.Add(T("Salty"));
                zhResult.Add(T("Very Salty"));
            }
            else if (salt < 0.1f)
            {
                top.Add(T("Bland"));
                zhResult.Add(T("Moderately Salty"));
            }
            else
            {
                top.Add(T("Moderately Salty"));
                zhResult.Add(T("Salty"));
            }

            // Here well-done needs ripe above 0.99.
            if (ripe > 0.99f)
            {
                top.Add(T("Well-done"));
                zhResult.Add(T("Medium-well"));
            }
            else if (ripe > 0.7f)
            {
                top.Add(T("Medium-well"));
                zhResult.Add(T("Medium"));
            }
            else if (ripe > 0.5f)
            {
                top.Add(T("Medium"));
                zhResult.Add(T("Medium-rare"));
            }
            else if (ripe > 0.3f)
            {
                top.Add(T("Medium-rare"));
                zhResult.Add(T("Rare"));
            }
            else if (ripe > 0.1f)
            {
                top.Add(T("Rare"));
                zhResult.Add(T("Raw"));
            }
            else
            {
                top.Add(T("Raw"));
                zhResult.Add(T("Bloody"));
            }
            
            string methodCN = null;
            string methodEN = null;
            // In Dish mode, ripe above 0.3 picks a cooking method; otherwise the raw wording is
            // used and the salad and sashimi labels go after the dish name.
            if (formatType == FormatType.Dish)
            {
                if (ripe > 0.3f)
                {
                    methodCN = T("Stir-fried");
                    methodEN = T("Roasted");
                }
                else
                {
                    methodCN = T("with");
                    methodEN = T("RawCookMethod2");
                    tail.Insert(0, T("Salad"));
                    zhTail.Insert(0, T("Sashimi"));
                }
            }

            var others = new List<string>();
            string mainFood = T("Air");
            float largestSize = 0;
            // The main food is the config with the largest size; the strict comparison keeps the
            // earlier entry on ties, and with no results the translated "Air" stays.
            foreach (var foodResult in foodResults)
            {
                var name = foodResult.Key.localizedName;
                if (!others.Contains(name))
                {
                    others.Add(name);
                }
                if (foodResult.Value.size > largestSize)
                {
                    mainFood = name;
                    largestSize = foodResult.Value.size;
                }
            }

            // Names were deduplicated above, so this removes the main food's only copy.
            others.Remove(mainFood);
            var othersStr = "";
            if (others.Count > 0)
            {
                // With more than three side ingredients, garnish names are dropped, found by the
                // config names of the foods so that every language matches.
                if (others.Count > 3) others.RemoveAll(n => foodResults.Keys.Any(c => (string)c.localizedName == n && ignorableNames.Contains(c.name)));
                for (int i = 0; i < others.Count; i++)
                {
                    // Side-ingredient names are joined with no separator.
                    othersStr += others[i];
                }
            }

            // The side-ingredient and main-food entries get null counterparts, so only the method
            // has bottom-line text and the lists stay aligned.
            midEN.Add(othersStr);
            btmEN.Add(null);
            if (!string.IsNullOrEmpty(methodCN))
            {
                midEN.Add(methodCN);
                btmEN.Add(methodEN);
            }

            midEN.Add(mainFood);
            btmEN.Add(null);

            // Final order: taste labels, then side ingredients, method and main food, then the
            // salad or sashimi tail.
            resultTop.AddRange(top);
            resultTop.AddRange(midEN);
            resultTop.AddRange(tail);
            resultBottom.AddRange(zhResult);
            resultBottom.AddRange(btmEN);
            resultBottom.AddRange(zhTail);
            return (resultTop, resultBottom);
        }

        (List<string> top, List<string> bottom) FormatENResult(FormatType formatType = FormatType.Dish)
        {
            // Uses fixed English strings instead of T. As in the Chinese builder, each top entry
            // gets a bottom entry at the same position.
            var top = new List<string>();
            var mid = new List<string>();
            var topEN = new List<string>();
            var resultTop = new List<string>();
            var btm = new List<string>();
            var midENMethod = new List<string>();
            var zhResult = new List<string>();
            var resultBottom = new List<string>();
            if (formatType == FormatType.Dish)
            {
                if (size > 0.3f)
                {
                    topEN.Add("For 3 People");
                    zhResult.Add("For 2 People");
                }
                else if (size > 0.2f)
                {
                    topEN.Add("For 2 People");
                    zhResult.Add("For 1 People");
                }
                else if (size > 0.1f)
                {
                    topEN.Add("For 1 People");
                    zhResult.Add("For 2 People");
                }
                else
                {
                    topEN.Add("Appetizer");
                    zhResult.Add("For 1 People");
                }
            }

            // A temperature of 30 gives "Warm" on top and "Cold" below; at 40 or above neither
            // list gets a temperature label.
            if (temperature < 20)
            {
                top.Add("Cold");
                btm.Add("Warm");
            }
            else if (temperature < 40)
            {
                top.Add("Warm");
                btm.Add("Cold");
            }

            if (spicy > 1.2f)
            {
                top.Add("Super Spicy");
                btm.Add("Very Spicy");
            }
            else if (spicy > 0.8f)
            {
                top.Add("Very Spicy");
                btm.Add("Spicy");
            }
            else if (spicy > 0.4f)
            {
                top.Add("Spicy");
                btm.Add("Mildly Spicy");
            }
            else
            {
                top.Add("Not Spicy");
                btm.Add("Mildly Spicy");
            }

            if (salt > 0.8f)
            {
                top.Add("Very Salty");
                btm.Add("Salty");
            }
            else if (salt > 0.5f)
            {
                top.Add("Salty");
                btm.Add("Very Salty");
            }
            else if (salt < 0.1f)
            {
                top.Add("Bland");
                btm.Add("Moderately Salty");
            }
            else
            {
                top.Add("Moderately Salty");
                btm.Add("Salty");
            }

            // Here well-done needs ripe above 0.9.
            if (ripe > 0.9f)
            {
                top.Add("Well-done");
                btm.Add("Medium-well");
            }
            else if (ripe > 0.7f)
            {
                top.Add("Medium-well");
                btm.Add("Medium");
            }
            else if (ripe > 0.5f)
            {
                top.Add("Medium");
                btm.Add("Medium-rare");
            }
            else if (ripe > 0.3f)
            {
                top.Add("Medium-rare");
                btm.Add("Rare");
            }
            else if (ripe > 0.1f)
            {
                top.Add("Rare");
                btm.Add("Raw");
            }
            else
            {
                top.Add("Raw");
                btm.Add("Bloody");
            }

            // For ripe of 0.3 or lower, "Salad" goes before the size label, so the line ends
            // "Salad For 1 People" or similar.
            if (formatType == FormatType.Dish)
            {
                if (ripe > 0.3f)
                {
                    mid.Add("Stir-fried");
                    midENMethod.Add("Roasted");
                }
                else
                {
                    topEN.Insert(0, "Salad");
                    zhResult.Insert(0, "Sashimi");
                }
            }

            var others = new List<string>();
            var mainFood = "Air";
            float largestSize = 0;
            foreach (var foodResult in foodResults)
            {
                var name = foodResult.Key.localizedName;
                if (!others.Contains(name))
                {
                    others.Add(name);
                }
                if (foodResult.Value.size > largestSize)
                {
                    mainFood = name;
                    largestSize = foodResult.Value.size;
                }
            }

            others.Remove(mainFood);
            // The string starts with the main food, so Beef with Pepper and Onion as others
            // becomes "Beef with Pepper and Onion", and with no others it is just "Beef".
            var othersStr = mainFood;
            if (others.Count > 0)
            {
                // Garnishes are dropped before the joins, so the first and last names written
                // get "with" and "and".
                if (others.Count > 3) others.RemoveAll(n => foodResults.Keys.Any(c => (string)c.localizedName == n && ignorableNames.Contains(c.name)));
                for (int i = 0; i < others.Count; i++)
                {
                    // Joins as "A with B, C and D".
                    if (i == 0) othersStr += " with " + others[i];
                    else if (i == others.Count - 1) othersStr += " and " + others[i];
                    else othersStr += ", " + others[i];
                }
            }
            mid.Add(othersStr);
            // Null bottom entry for the dish string keeps the two lists aligned.
            midENMethod.Add(null);

            // Final order: taste labels, then the method and dish string, then the salad and size
            // labels.
            resultTop.AddRange(top);
            resultTop.AddRange(mid);
            resultTop.AddRange(topEN);
            resultBottom.AddRange(btm);
            resultBottom.AddRange(midENMethod);
            resultBottom.AddRange(zhResult);
            return (resultTop, resultBottom);
        }

        /// <summary>
        /// Config names, not localized names, compared with each config's name in both garnish
        /// filters.
        /// </summary>
        public static readonly string[] ignorableNames = new[]
        {
            "Garlic",
            "Ginger",
            "Scallion"
        };
    }
}
