/*
 * Holds one string per reward kind plus a username in a serializable class, and maps activity keys
 * to those fields. Translator turns a key such as "random_pictures" into the exact name of the
 * field that stores it, here "solvetheriddle", so callers can reach a field by string. Each of the
 * fourteen known keys maps to a distinct field.
 */
using System;

namespace Rewards
{
    [Serializable]
    public class Rewards
    {
        public string explorer;
        public string choosekey;
        public string alphabetical;
        public string randomletters;
        public string findkey;
        public string chooseandtype;
        public string typealphabetically;
        public string missingletter;
        public string twomissingletter;
        public string typemaster;
        public string solvetheriddle;
        public string sequentiallynumbers;
        public string typerandomlynumbers;
        public string choosenumber;

        public string username;

        /// <summary>
        /// Matching is exact and case-sensitive: "Choose" falls to the default, while "choose"
        /// returns "choosekey".
        /// </summary>
        public string Translator(string input)
        {
            switch (input)
            {
                case "explore_letters":
                    return "explorer";
                case "choose":
                    return "choosekey";
                case "alphabet":
                    return "alphabetical";
                case "random":
                    return "randomletters";
                case "find_key":
                    return "findkey";
                case "type":
                    return "chooseandtype";
                case "a_to_z_pictures":
                    return "typealphabetically";
                case "type_master":
                    return "typemaster";
                case "missing_letter":
                    return "missingletter";
                case "two_missing_letters":
                    return "twomissingletter";
                case "random_pictures":
                    return "solvetheriddle";
                case "ordered_numbers":
                    return "sequentiallynumbers";
                case "random_numbers":
                    return "typerandomlynumbers";
                case "select_numbers":
                    return "choosenumber";
                // Unknown keys, and null, return an empty string, which names no field.
                default:
                    return "";
            }

        }
    }
}
