/*
 * Holds static lookup tables that pair Unity key codes with Czech accented letters and with
 * number-row and symbol keys. There are no methods or instance state, so other code reads the
 * tables directly; WordGuess calls SpecialAlphaKeys.ContainsValue when it decides whether a Czech
 * letter gets the Shift-plus highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Activities
{
    /// <summary>
    /// All members are static fields, so no instance is needed to use them.
    /// </summary>
    public class CzechSpecialKeys
    {
        /// <summary>
        /// Nine key codes, running from Alpha2 through Alpha0 in number-row order.
        /// </summary>
        public static KeyCode[] LetterNumberKeyCodes =
        {
            KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7,
            KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0
        };

        /// <summary>
        /// Nine key codes, Alpha1 through Alpha9, which is one key to the left of
        /// LetterNumberKeyCodes at each position.
        /// </summary>
        public static KeyCode[] NumberKeyCodes =
        {
            KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6,
            KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9
        };


        public static KeyCode[] SpecialKeyCodes =
        {
            KeyCode.AltGr, KeyCode.RightShift, KeyCode.Equals,
        };

        public static KeyCode[] SecondaryKeyCodes =
        {
            KeyCode.Tilde, KeyCode.RightBracket, KeyCode.Minus, KeyCode.LessThan, KeyCode.LeftBracket, KeyCode.Quote,
        };

        /// <summary>
        /// Twenty entries, each mapping to a one-character uppercase string. Values repeat: P and F
        /// both give Ď, and A, J and L all give Ě. A lookup by value therefore does not identify a
        /// single key.
        /// </summary>
        public static Dictionary<KeyCode, string> SpecialKeys = new Dictionary<KeyCode, string>
        {
            {KeyCode.Q, "Ů"},
            {KeyCode.W, "Á"},
            {KeyCode.E, "É"},
            {KeyCode.R, "Ř"},
            {KeyCode.T, "Ť"},
            {KeyCode.Y, "Ý"},
            {KeyCode.U, "Ú"},
            {KeyCode.I, "Í"},
            {KeyCode.O, "Ó"},
            {KeyCode.P, "Ď"},
            {KeyCode.A, "Ě"},
            {KeyCode.S, "Š"},
            {KeyCode.D, "Ž"},
            {KeyCode.F, "Ď"},
            {KeyCode.G, "Ň"},
            {KeyCode.H, "Č"},
            {KeyCode.J, "Ě"},
            {KeyCode.K, "Ž"},
            {KeyCode.L, "Ě"},
            {KeyCode.Semicolon, "Ů"},
        };

        /// <summary>
        /// Holds the same nineteen uppercase letter entries as SpecialKeys plus Z, X, C, B and N,
        /// and Semicolon maps to lowercase ů here. Some values are lowercase or symbols, and B's
        /// value has three characters. WordGuess searches this table with an uppercased letter, so
        /// only the uppercase values can match there.
        /// </summary>
        public static Dictionary<KeyCode, string> SpecialAlphaKeys = new Dictionary<KeyCode, string>
        {
            {KeyCode.Q, "Ů"},
            {KeyCode.W, "Á"},
            {KeyCode.E, "É"},
            {KeyCode.R, "Ř"},
            {KeyCode.T, "Ť"},
            {KeyCode.Y, "Ý"},
            {KeyCode.U, "Ú"},
            {KeyCode.I, "Í"},
            {KeyCode.O, "Ó"},
            {KeyCode.P, "Ď"},
            {KeyCode.A, "Ě"},
            {KeyCode.S, "Š"},
            {KeyCode.D, "Ž"},
            {KeyCode.F, "Ď"},
            {KeyCode.G, "Ň"},
            {KeyCode.H, "Č"},
            {KeyCode.J, "Ě"},
            {KeyCode.K, "Ž"},
            {KeyCode.L, "Ě"},
            {KeyCode.Z, "ť"},
            {KeyCode.X, "/"},
            {KeyCode.C, "*"},
            {KeyCode.B, "${}"},
            {KeyCode.N, "ň"},
            {KeyCode.Semicolon, "ů"},
        };
    }
}
