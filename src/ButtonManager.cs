/*
 * One stage button on the stage map. setButton, called by the row layout with a stage number,
 * decides whether the stage is bonus, locked or open, picks the sprite and hides the button
 * outside the stage range. startGame later stores that number and the bonus flag for the game
 * scene. Because setIndex can renumber the same button, every call resets visibility, sprite,
 * label and clickability.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonManager : MonoBehaviour
{
    [SerializeField]
    private Image _buttonImage;
    [SerializeField]
    private Text _stageNumber;
    [SerializeField]
    private RectTransform _guideLine;
    [SerializeField]
    private Sprite[] _spriteOpen = new Sprite[5];
    [SerializeField]
    private Sprite _spriteBonus;
    [SerializeField]
    private Sprite _spriteBonusLock;
    [SerializeField]
    private Sprite _spriteLock;
    [SerializeField]
    private AudioClip _soundButton;

    private int _number;
    private bool _isBonus;
    

    private Vector2 _guideDistance = Vector2.zero;

    // Use this for initialization
    void Awake ()
    {
        if(_guideLine != null)
        {
            _guideDistance = GetComponent<RectTransform>().anchoredPosition - _guideLine.GetComponent<RectTransform>().anchoredPosition;
            _guideDistance.x = Mathf.Abs(_guideDistance.x);
            _guideDistance.y = Mathf.Abs(_guideDistance.y);
        }
    }

    public void setButton(int number, int maxStage)
    {
        _number = number;
        _stageNumber.text = number.ToString();

        string path = string.Format("BMap/{0}", number);

        // A stage is a bonus only if three things hold. First, progress is far enough: from stage
        // 20 up, clearLevel must be at least number-10 (stage 25 needs 15); stage 6 needs 2, stage
        // 10 needs 6, and other numbers below 20 never qualify. Second, clearBonusLevel must be
        // below number. Third, a Resources asset must exist at "BMap/<number>".
        bool isProgressEnough = false;
        if(number >= 20)
        {
            isProgressEnough = (PlayerInfo.Instance.clearLevel >= number-10);
        }
        else if(number == 6)
        {
            isProgressEnough = (PlayerInfo.Instance.clearLevel >= 2);
        }
        else if(number == 10)
        {
            isProgressEnough = (PlayerInfo.Instance.clearLevel >= 6);
        }

        bool isBonusUncleared = (PlayerInfo.Instance.clearBonusLevel < number);

        if(isProgressEnough && isBonusUncleared && Resources.Load(path) != null)
        {
            _isBonus = true;
        }
        else
        {
            _isBonus = false;
        }

        if(_isBonus)
        {
            // Bonus stages hide their number and show the bonus sprite, or the bonus-lock sprite
            // while beyond clearLevel+1. The lock block below leaves these sprites untouched.
            _stageNumber.enabled = false;

            if(PlayerInfo.Instance.clearLevel+1 < number)
            {
                _buttonImage.sprite = _spriteBonusLock;
            }
            else
            {
                _buttonImage.sprite = _spriteBonus;
            }
        }
        else
        {
            _stageNumber.enabled = true;
        }


        // Numbers outside 1..maxStage hide the whole button, which covers a last row that runs
        // past the final stage.
        if(number <= 0)
        {
            gameObject.SetActive(false);
        }
        else if(number > maxStage)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        if (_guideLine != null)
        {
            // Stage 1 and numbers past maxStage show no guide line.
            if(number <= 1)
            {
                _guideLine.gameObject.SetActive(false);
            }
            else if(number > maxStage)
            {
                _guideLine.gameObject.SetActive(false);
            }
            else
            {
                _guideLine.gameObject.SetActive(true);
            }
        }

        // The next playable stage is clearLevel+1: with clearLevel 4, stages 1 to 5 are clickable
        // and stage 6 onward is locked.
        if(PlayerInfo.Instance.clearLevel+1 < number)
        {
            GetComponent<Button>().enabled = false;

            if(!_isBonus)
            {
                _buttonImage.sprite = _spriteLock;
                _stageNumber.enabled = false;
            }
        }
        else
        {
            GetComponent<Button>().enabled = true;

            if(!_isBonus)
            {
                // getClearGrade indexes the five-entry open-sprite array, so it must return 0 to
                // 4.
                _buttonImage.sprite = _spriteOpen[PlayerInfo.Instance.getClearGrade(number)];
                _stageNumber.enabled = true;
            }
        }

        // Resizes to whichever sprite was chosen, since the state sprites can differ in size.
        _buttonImage.SetNativeSize();
    }

    public void setGuideLine(Vector2 position)
    {
        if(_guideLine != null)
        {
            _guideLine.anchoredPosition = position;
        }
    }

    /// <summary>
    /// Writes the stage number and bonus flag to shared state before the scene change; the bonus
    /// flag chooses BonusScene over GameScene.
    /// </summary>
    public void startGame()
    {
        SoundManager.PlaySound(_soundButton);
        PlayerInfo.Instance.level = _number;
        GameManager.Instance.isBonusStage = _isBonus;

        if(_isBonus)
        {
            UIManager.Instance.changeScene("BonusScene");
        }
        else
        {
            UIManager.Instance.changeScene("GameScene");
        }
    }
}
