/*
 * Key categories; LettersGame's random order keeps only Vowel and Consonant keys.
 */
namespace Utils
{
	public enum CytetorKeyType
	{
		Digit,
		Vowel,
		Consonant,
		Control,
		Punctuation,
		DigitLetter
	}
}
