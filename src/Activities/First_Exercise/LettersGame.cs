/*
 * Runs a letter-learning activity whose mode comes from GameStates.GameName: Explorer plays
 * whatever key is pressed, Alphabetically and Random step through the key dictionary by index,
 * Find Key shows a grey target to type, and Choose Key lets the user pick a key on the on-screen
 * keyboard. Update filters raw input and passes it to UpdateControl, which sends a press to
 * PlayElement, CheckElement or CheckDoubleElement. A correct press plays the key's image and
 * audio. FindNextKey then advances currentIndex, and WaitForNextLetter shows the next target after
 * a delay. Two-character targets are tracked through doubleChar, firstChar and followUpKey, and
 * the wait flag blocks input for two seconds after each playback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewards;
using TMPro;
using Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Activities.First_Exercise
{
	public class LettersGame : MonoBehaviour
	{
		public TextMeshProUGUI titleText;
		public TextMeshProUGUI text;
		public Image image;
		public CanvasGroup imageCanvasGroup;
		public KeyboardReader keyboardReader;
		public Dictionary dictionary;
		private AudioSource audioSource;
		public CytetorKeyboard.CytetorKeyboard cytetorKeyboard;
		/// <summary>
		/// Set by WaitForInput for two seconds after each playback; UpdateControl and
		/// TemporarySelection ignore presses while it is true.
		/// </summary>
		public bool wait;
		public bool explorer;
		/// <summary>
		/// Lets WaitForNextLetter show the very first target at once instead of after the
		/// two-second delay.
		/// </summary>
		public bool firstLetter;
		public bool followUpKey;
		/// <summary>
		/// Set by FindNextKey when the current key has a follow-up key, so the next call keeps the
		/// same index and asks for the two-character pair instead of advancing.
		/// </summary>
		public bool nextIsFollowUp;
		public bool random;
		public bool findKey;
		public bool holdingDown;
		public bool chooseKey;
		/// <summary>
		/// Index of the current target in the key dictionary, read through ElementAt; while it is
		/// -1, CheckElement accepts any key.
		/// </summary>
		public int currentIndex;
		/// <summary>
		/// Position in randomOrder; starts at -1 so the first draw reads element 0.
		/// </summary>
		public int randomIndex;
		public KeyCode followUpLetter;
		public KeyCode previousKey;
		/// <summary>
		/// A non-empty value sends presses to CheckDoubleElement; firstChar records that its first
		/// character has already been typed.
		/// </summary>
		public string doubleChar;
		public string firstChar;
		private string audioPath;
		public List<int> randomOrder;
		public CanvasGroup cytetorCanvasGroup;
		private readonly System.Array keyCodes = System.Enum.GetValues(typeof(KeyCode));

		private bool isCzech;
		public static KeyCode ChosenKey;
		/// <summary>
		/// Shared statics; KeyChosen makes UpdateControl call MouseKeySelection once, and
		/// MouseKeySelection clears it straight away.
		/// </summary>
		public static bool KeyChosen;
		public string inputString;

		public virtual void Awake()
		{
			keyboardReader = GameObject.FindGameObjectWithTag("KeyboardReader").GetComponent<KeyboardReader>();
			dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
			cytetorKeyboard =  GameObject.FindGameObjectWithTag("CytetorKeyboard").GetComponent<CytetorKeyboard.CytetorKeyboard>();
			audioSource = gameObject.GetComponent<AudioSource>();
			// With language en_US this yields "Audio/en_US/" followed by the voice folder, and
			// PlayAudio appends the clip name to it.
			audioPath = "Audio/" + PlayerPrefs.GetString("language", "en_US") + "/" + PlayerPrefs.GetString("voice", "Cameron") + "/";
			// Starts at -1 so the first increment in FindNextKey lands on index 0.
			currentIndex = -1;
			firstLetter = true;
			explorer = GameStates.GameName.Equals("Explorer");
			random = GameStates.GameName.Equals("Random");
			findKey = GameStates.GameName.Equals("Find Key");
			chooseKey = GameStates.GameName.Equals("Choose Key");
			isCzech = PlayerPrefs.GetString("language", "en_US").Equals("cs_CZ");
			inputString = string.Empty;
		}

		private void Start()
		{
			titleText.text = dictionary.cytetorLanguage.InterfaceStrings["learn_letters"];
			SetFont();
			SetGame();
		}

		public virtual void Update()
		{
			// Frames with a mouse click are not treated as key input.
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
			{
				return;
			}
			// Outside the Czech layout, digit-row presses are ignored entirely.
			if (!isCzech && (keyboardReader.PressedKey >= KeyCode.Alpha0) && (keyboardReader.PressedKey <= KeyCode.Alpha9))
			{
				return;
			}
			// In a frame with typed text the key reader's text is copied. In the first frame
			// without text after that, the stored text and pressed key are cleared and the frame
			// ends, so a press is not handled a second time.
			if (!string.IsNullOrEmpty(Input.inputString))
			{
				inputString = keyboardReader.pressedKey;
			}
			else if (inputString.Length > 0)
			{
				inputString = string.Empty;
				keyboardReader.PressedKey = KeyCode.None;
				return;
			}
			UpdateControl();
		}

		public void UpdateControl()
		{
			// Runs every frame in Find Key so held keys are highlighted while down and released on
			// key-up.
			if (findKey)
			{
				TemporarySelection();
			}
			if (chooseKey && KeyChosen)
			{
				MouseKeySelection();
			}
			// anyKeyDown is true only on the press frame, so each press is checked once and never
			// during the post-playback wait.
			if (Input.anyKeyDown && !wait)
			{
				try
				{
					// A press with no entry in the key dictionary fails here and ends in the catch
					// below, which only prints the message.
					var potentiallyClickedKey = dictionary.cytetorLanguage.CytetorKeyDictionary[keyboardReader.PressedKey];
					if (potentiallyClickedKey != null)
					{
						var found = false;
						if (explorer)
						{
							PlayElement(potentiallyClickedKey);
						}
						else if (!string.IsNullOrEmpty(doubleChar))
						{
							found = CheckDoubleElement(keyboardReader.PressedKey);
						}
						else
						{
							found = CheckElement(keyboardReader.PressedKey);
						}
						// A wrong press clears the shown letter and hides the image, except in
						// Find Key, where the grey target must stay visible, and in Explorer.
						if (!found && !findKey && !explorer)
						{
							text.text = "";
							imageCanvasGroup.alpha = 0;
						}
					}
				}
				catch (System.Exception e)
				{
					print(e.Message);
				}
			}
		}

		/// <summary>
		/// In Choose Key with no pending first key, the pick is highlighted. If the pick has a
		/// follow-up key it is stored in previousKey so a second pick can form a pair; otherwise
		/// the keyboard is locked until the key is typed. With a pending first key, picking its
		/// follow-up builds doubleChar and locks the keyboard, and any other pick reverts ChosenKey
		/// to previousKey.
		/// </summary>
		private void MouseKeySelection()
		{
			// Cleared first so each pick is handled only once.
			KeyChosen = false;
			if (previousKey != KeyCode.None)
			{
				if (dictionary.cytetorLanguage.CytetorKeyDictionary[previousKey].PossibleFollowUpKey == ChosenKey)
				{
					doubleChar = previousKey + dictionary.cytetorLanguage.CytetorKeyDictionary[ChosenKey].Content;
					cytetorCanvasGroup.interactable = false;
					followUpKey = true;
					cytetorKeyboard.SelectKey(ChosenKey.ToString(), true, true);
					text.text = "";
					imageCanvasGroup.alpha = 0;
				}
				else
				{
					ChosenKey = previousKey;
				}
			}
			else
			{
				cytetorKeyboard.SelectKey(ChosenKey.ToString(), true, true);
				text.text = "";
				imageCanvasGroup.alpha = 0;
				if (dictionary.cytetorLanguage.CytetorKeyDictionary[ChosenKey].PossibleFollowUpKey != KeyCode.None)
				{
					previousKey = ChosenKey;
				}
				else
				{
					cytetorCanvasGroup.interactable = false;
				}
			}
		}

		// Temporary Selection just for a little extra fun in Find Key game
		private void TemporarySelection(bool animate = false)
	{
		// Ignores the current target key, Slash on the Czech layout and secondary keys. Otherwise
		// it highlights the pressed key once per hold, guarded by holdingDown, and on release it
		// deselects the key and clears PressedKey.
		if (dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Key == keyboardReader.PressedKey)
		{
			return;
		}

		if (findKey && isCzech && keyboardReader.PressedKey == KeyCode.Slash)
		{
			return;
		}
		
		if (CytetorKeyboard.CytetorKeyboard.SecondaryKeyCodes.Contains(keyboardReader.PressedKey))
		{
			return;
		}

		if (Input.anyKey && !holdingDown && !wait)
		{
			if (keyboardReader.PressedKey == KeyCode.None)
			{
				return;
			}
			cytetorKeyboard.SelectKey(keyboardReader.PressedKey.ToString(), animate, true);
			holdingDown = true;
		}

		if (!Input.anyKey && holdingDown)
		{
			cytetorKeyboard.DeselectKey(false);
			holdingDown = false;
			keyboardReader.PressedKey = KeyCode.None;
		}
	}

		private void SetGame()
		{
			// Explorer needs no setup. Random must build and shuffle randomOrder before
			// FindNextKey reads it.
			switch (GameStates.GameName)
			{
				case "Explorer":
					break;
				case "Alphabetically":
					FindNextKey();
					break;
				case "Find Key":
					FindNextKey();
					break;
				case "Random":
					randomOrder = new List<int>();
					randomIndex = -1;
					InitializeRandomOrder();
					FindNextKey();
					break;
				case "Choose Key":
					// The added CanvasGroup lets interactable lock the on-screen keyboard between
					// picks.
					cytetorCanvasGroup = cytetorKeyboard.gameObject.AddComponent<CanvasGroup>();
					cytetorKeyboard.AddKeyChooser();
					break;
			}
		}

		private bool CheckDoubleElement(KeyCode clicked)
		{
			// First press of a pair: it must match doubleChar[0]. It then records firstChar and
			// shows that character; in Find Key the first character is drawn black and the second
			// grey.
			if (string.IsNullOrEmpty(firstChar))
			{
				if (doubleChar[0].ToString() == dictionary.cytetorLanguage.CytetorKeyDictionary[clicked].Content)
				{
					firstChar = doubleChar[0].ToString();
					cytetorKeyboard.DeselectKey(true);
					if (!findKey)
					{
						// GameOption 1 keeps the original case; any other option shows lower case.
						if (GameStates.GameOption == 1)
						{
							text.text = firstChar;
						}
						else
						{
							text.text = firstChar.ToLower();
						}
					}
					else
					{
						if (GameStates.GameOption == 1)
						{
							text.text = "<color=#000000>" + doubleChar[0] + "</color>" + "<color=#808080>" + doubleChar[1] + "</color>";
						}
						else
						{
							// Lowercased only to build the display text, then uppercased again
							// before the second press is compared against it.
							doubleChar = doubleChar.ToLower();
							text.text = "<color=#000000>" + doubleChar[0] + "</color>" + "<color=#808080>" + doubleChar[1] + "</color>";
							doubleChar = doubleChar.ToUpper();
						}
					}
					imageCanvasGroup.alpha = 0;
					return true;
				}
				return false;
			}

			// Second press: it must match doubleChar[1]. PlayElement runs while followUpKey is
			// still true, so it shows doubleChar with the follow-up image and audio.
			if (doubleChar[1].ToString() == dictionary.cytetorLanguage.CytetorKeyDictionary[clicked].Content)
			{
				if (!chooseKey)
				{
					PlayElement(dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value);
				}
				else
				{
					// In Choose Key the pair belongs to the first pick, so its entry is played and
					// the keyboard is unlocked.
					PlayElement(dictionary.cytetorLanguage.CytetorKeyDictionary[previousKey]);
					previousKey = KeyCode.None;
					cytetorCanvasGroup.interactable = true;
				}
				followUpKey = false;
				doubleChar = null;
				firstChar = null;
				if (findKey)
				{
					text.color = Color.black;
				}
				if (!chooseKey)
				{
					FindNextKey();
				}
				return true;
			}
			return true;
		}

		public virtual bool CheckElement(KeyCode clicked)
		{
			// In Choose Key only the key picked on the on-screen keyboard is accepted.
			if (chooseKey && ChosenKey != clicked)
			{
				return false;
			}
			// Modes that never advance currentIndex keep it at -1 and skip this target check.
			if (currentIndex > -1)
			{
				if (!(dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Key == clicked))
				{
					return false;
				}
			}
			// Plays the entry of the key actually pressed, looked up again from the key reader.
			PlayElement(dictionary.cytetorLanguage.CytetorKeyDictionary[keyboardReader.PressedKey]);
			switch (GameStates.GameName)
			{
				case "Alphabetically":
					FindNextKey();
					break;
				case "Random":
					FindNextKey();
					break;
				case "Find Key":
					text.color = Color.black;
					FindNextKey();
					break;
				case "Choose Key":
					// Resets both picks and unlocks the keyboard for the next choice.
					ChosenKey = KeyCode.None;
					previousKey = KeyCode.None;
					cytetorCanvasGroup.interactable = true;
					break;
			}
			return true;
		}

		public virtual void PlayElement(CytetorKey currentElement)
		{
			// An entry without an image is silently skipped, and no input wait starts.
			if (string.IsNullOrEmpty(currentElement.ImageName))
			{
				return;
			}

			if (explorer || findKey)
			{
				cytetorKeyboard.SelectKey(keyboardReader.PressedKey.ToString(), true, false);
			}

			if (!followUpKey)
			{
				text.text = GameStates.GameOption == 2 ? currentElement.Content.ToLower() : currentElement.Content;
				image.sprite = Resources.Load<Sprite>("Images/" + currentElement.ImageName);
				imageCanvasGroup.alpha = 1f;
				// Drops the last four characters of the audio name, for example "a.wav" becomes
				// "a", because Resources.Load takes paths without an extension.
				PlayAudio(currentElement.AudioName, currentElement.AudioName.Length - 4);
			}
			else
			{
				text.text = GameStates.GameOption == 2 ? doubleChar.ToLower() : doubleChar;
				image.sprite = Resources.Load<Sprite>("Images/" + currentElement.PossibleFollowUpImageName);
				imageCanvasGroup.alpha = 1f;
				PlayAudio(currentElement.PossibleFollowUpAudioName, currentElement.PossibleFollowUpAudioName.Length - 4);
			}
			// Clears the pressed key so the same press is not processed again, then blocks input
			// for two seconds.
			cytetorKeyboard.DeselectKey(false);
			keyboardReader.PressedKey = KeyCode.None;
			StartCoroutine(WaitForInput());
		}

		public void PlayAudio(string clipName, int audioLength)
		{
			// audioLength is the number of leading characters of clipName that are kept.
			audioSource.clip = Resources.Load<AudioClip>(audioPath + clipName.Substring(0, audioLength));
			audioSource.Play();
		}

		/// <summary>
		/// The loop repeats until it reaches a key with an image. A key that has a follow-up key is
		/// first asked alone with nextIsFollowUp set; the next call reuses the index and joins both
		/// contents, for example C and H into CH. Random draws indices from randomOrder and leaves
		/// for the Letters scene when the list is used up.
		/// </summary>
		public virtual void FindNextKey()
		{
			CytetorKey key;
			do
			{
				CytetorKey nextKey;
				if (nextIsFollowUp)
				{
					followUpLetter = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.PossibleFollowUpKey;
					key = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value;
					doubleChar = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.Content + dictionary.cytetorLanguage.CytetorKeyDictionary[dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.PossibleFollowUpKey].Content;
					followUpKey = true;
					nextIsFollowUp = false;
				}
				else
				{
					if (!random)
					{
						currentIndex++;
					}
					else
					{
						if (randomIndex >= randomOrder.Count - 1)
						{
							StartCoroutine(WaitForNextLetter(true));
							return;
						}
						randomIndex++;
						currentIndex = randomOrder[randomIndex];
					}

					if (dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.PossibleFollowUpKey == KeyCode.None)
					{
						key = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value;
						nextKey = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex + 1).Value;
						followUpKey = false;
						// Sequential play ends when neither the current key nor the next one is a
						// vowel or consonant.
						if (key.KeyType != CytetorKeyType.Consonant && key.KeyType != CytetorKeyType.Vowel && nextKey.KeyType != CytetorKeyType.Consonant && nextKey.KeyType != CytetorKeyType.Vowel)
						{
							StartCoroutine(WaitForNextLetter(true));
							return;
						}
					}
					else
					{
						key = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value;
						nextIsFollowUp = true;
					}
				}
			} while (string.IsNullOrWhiteSpace(key.ImageName));

			StartCoroutine(WaitForNextLetter());
		}

		/// <summary>
		/// Gathers the indices of entries that have an image and are vowels or consonants. It then
		/// shuffles them by swapping each position i with a random position from i to the end; for
		/// 3 entries, r is drawn from [i, 3).
		/// </summary>
		public virtual void InitializeRandomOrder()
		{
			var currentDictionary = dictionary.cytetorLanguage.CytetorKeyDictionary;
			for (var i = 0; i < currentDictionary.Count; i++)
			{
				if (!string.IsNullOrWhiteSpace(currentDictionary.ElementAt(i).Value.ImageName))
				{
					if(currentDictionary.ElementAt(i).Value.KeyType != CytetorKeyType.Consonant && currentDictionary.ElementAt(i).Value.KeyType != CytetorKeyType.Vowel)
						continue;
						
					randomOrder.Add(i);
				}
			}
			for (var i = 0; i < randomOrder.Count; i++)
			{
				int tmp = randomOrder[i];
				int r = Random.Range(i, randomOrder.Count);
				randomOrder[i] = randomOrder[r];
				randomOrder[r] = tmp;
			}
		}

		public virtual void SetFont()
		{
			var keys = GameObject.FindGameObjectsWithTag("Key");
			// In GameOption 2 every label under objects tagged Key is lowercased; objects without
			// a text child are skipped.
			if (GameStates.GameOption == 2)
			{
				foreach (var key in keys)
				{
					var tmpText = key.GetComponentInChildren<TextMeshProUGUI>();
					if(tmpText == null) continue;
					tmpText.text = tmpText.text.ToLower();
				}
			}
		}

		public virtual void SelectNextLetter()
		{
			var element = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex);
			// Find Key shows the target as grey text with the image hidden. The other modes
			// highlight the target on the on-screen keyboard, plus the follow-up key for a pair.
			if (findKey)
			{
				if (!followUpKey)
				{
					text.text = (GameStates.GameOption == 1) ? element.Value.Content : element.Value.Content.ToLower();
				}
				else
				{
					text.text = (GameStates.GameOption == 1) ? doubleChar : doubleChar.ToLower();
				}
				text.color = Color.grey;
				imageCanvasGroup.alpha = 0;
			}
			else
			{
				cytetorKeyboard.SelectKey(element.Key.ToString(), true, true);
				if (followUpKey)
				{
					cytetorKeyboard.SelectKey(followUpLetter.ToString(), true, true);
				}
			}
		}

		public IEnumerator WaitForNextLetter(bool exit = false)
		{
			// firstLetter takes precedence over exit, so the first call always shows a target
			// immediately.
			if (firstLetter)
			{
				firstLetter = false;
				SelectNextLetter();
			}
			else if (exit)
			{
				yield return new WaitForSeconds(2f);
				SceneManager.LoadScene("Letters");
			}
			else
			{
				yield return new WaitForSeconds(2f);
				SelectNextLetter();
			}
		}

		public IEnumerator WaitForInput()
		{
			wait = true;
			yield return new WaitForSeconds(2f);
			wait = false;
		}
	}
}
