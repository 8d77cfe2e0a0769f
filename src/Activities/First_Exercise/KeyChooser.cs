using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Activities.First_Exercise
{
    public class KeyChooser : MonoBehaviour
    {
        private Button button;

        // Start is called before the first frame update
        void Start()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(CytetorKeyPressed);
            
        }

        private void CytetorKeyPressed()
        {
            // Při hře choose, která je vlastně v našem kontextu spojení hry Random Key a Choose Key není povolena super hra Random key. 
            // Proto vždy pokud hráč chce odhalit předpokládané písmeno, udělá tak ze začátku hry choose letters. Následně vybere písmeno a tlačítko Guess, 
            // které bylo dříve skryto se odhalí a hráč odhalí písmeno. Ovšem vzhledem k tomu, že je hra typu Choose is true, tato záležitost funguje pouze pokud mu stiskne s tlačítka
            // Guess!

            if (GameStates.GameName == "Choose")
            {
                if (UserGuess.hasBeenGuessed)
                {
                    int.TryParse(transform.parent.name.Substring(5), out int num);

                    UserGuess.elementChosen =  num;
                    UserGuess.isChosen = true;
                }
            }
            else
            {
                LettersGame.ChosenKey = (KeyCode)Enum.Parse(typeof(KeyCode), transform.parent.name);
                LettersGame.KeyChosen = true;
            }
        }
    }
}
