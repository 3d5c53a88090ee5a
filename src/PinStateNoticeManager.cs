/*
 * Shows a one-second notice after a roll: a pin-count image, a named-result banner or a two-digit
 * strike-run count over a background, with a hit sound. setPinState picks the images and sound
 * from the SPLIT_TYPE and roll data, then starts noticeClosed. noticeClosed hides everything and
 * calls Game.Instance.setNextRound. For strike states it may then fly the pin-count image into the
 * perfect gauge, but only in stage mode, outside a bonus stage and before the last frame. It then
 * updates the gauge with player 1's strike count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PinStateNoticeManager : MonoBehaviour
{
[SerializeField]
private Image _bg;
[SerializeField]
private Image _noticeText;
[SerializeField]
private Image _strikeNumx0;
[SerializeField]
private Image _strikeNum0x;
[SerializeField]
private Image _noticeTextStrike;
[SerializeField]
private Image _pinCount;
[SerializeField]
private PerfectGageManager _perfectGage;
[SerializeField]
private Sprite _spriteAllSpare;
[SerializeField]
private Sprite _spriteBabySplit;
[SerializeField]
private Sprite _spriteBeadPost;
[SerializeField]
private Sprite _spriteBigFive;
[SerializeField]
private Sprite _spriteBigFour;
[SerializeField]
private Sprite _spriteCharlty;
[SerializeField]
private Sprite _spriteChristmasTree;
[SerializeField]
private Sprite _spriteCinncinati;
[SerializeField]
private Sprite _spriteClothesLine;
[SerializeField]
private Sprite _spriteDimeStore;
[SerializeField]
private Sprite _spriteDouble;
[SerializeField]
private Sprite _spriteDoubleWood;
[SerializeField]
private Sprite _spriteGreekChurch;
[SerializeField]
private Sprite _spriteGutter;
[SerializeField]
private Sprite _spriteHeavySplit;
[SerializeField]
private Sprite _spriteLily;
[SerializeField]
private Sprite _spriteMiss;
[SerializeField]
private Sprite _spritePerfectGame;
[SerializeField]
private Sprite _spritePoisonIvy;
[SerializeField]
private Sprite _spriteSpare;
[SerializeField]
private Sprite _spriteSplitMade;
[SerializeField]
private Sprite _spriteStrike;
[SerializeField]
private Sprite _spriteToadEye;
[SerializeField]
private Sprite _spriteTurkey;
[SerializeField]
private AudioClip _soundMiss;
[SerializeField]
private AudioClip _soundSpare;
[SerializeField]
private AudioClip _soundStrike;
[SerializeField]
private Sprite[] _pinCountSprite = new Sprite[12];
/// <summary>
/// Digit images indexed 0 to 9, used to draw the strike-run count one digit per Image.
/// </summary>
[SerializeField]
private Sprite[] _strikeCountSprite = new Sprite[10];

/// <summary>
/// 핀 상태 표시
/// 넘어진 핀 수 UI 표시
/// </summary>
/// <param name="state">This is state.</param>
public void setPinState(Game.SPLIT_TYPE state, Score lastScore, Score score,int pinbitmask, int strikeCount)
{
    // Tells noticeClosed whether it may run the fly-to-gauge animation; only the strike group
    // below sets it.
    bool isStrike = false;
    
    // 핀 수 표시 초기화
    _pinCount.rectTransform.localScale = Vector3.one;
    _pinCount.rectTransform.anchoredPosition = Vector2.zero;
    _pinCount.color = Color.white;

    // 핀 수 표시
    _bg.enabled = true;
    _noticeText.enabled = true;
    _pinCount.enabled = true;

    // First switch chooses the pin-count image and the strike or spare sound; the second switch
    // below chooses the banner.
    switch (state)
    {
    case Game.SPLIT_TYPE.STRIKE:
    case Game.SPLIT_TYPE.DOUBLE:
    case Game.SPLIT_TYPE.TURKEY:
    case Game.SPLIT_TYPE.FOUR_BAGGER:
    case Game.SPLIT_TYPE.FIVE_BAGGER:
    case Game.SPLIT_TYPE.SIX_BAGGER:
    case Game.SPLIT_TYPE.SEVEN_IN_A_ROW:
    case Game.SPLIT_TYPE.EIGHT_CONSECUTIVE_STRIKE:
    case Game.SPLIT_TYPE.NINE_CONSECUTIVE_STRIKE:
    case Game.SPLIT_TYPE.TEN_CONSECUTIVE_STRIKE:
    case Game.SPLIT_TYPE.ELEVEN_CONSECUTIVE_STRIKE:
    case Game.SPLIT_TYPE.PERFECT_GAME:
    case Game.SPLIT_TYPE.OTHER_STRIKE:
        // Every strike-like state shows the pins knocked down from score and marks the roll as a
        // strike.
        isStrike = true;                
        SoundManager.PlaySound(_soundStrike, 1f);
        _pinCount.sprite = _pinCountSprite[score.pinCount];
        break;      
    default:
        // A zero bitmask shows the spare image from slot 11 instead of a number and plays the
        // spare sound.
        if (pinbitmask == 0)
        {
                    
            //  스페어
            SoundManager.PlaySound(_soundSpare, 1f);
            _pinCount.sprite = _pinCountSprite[11];
        }
        else
        {
            _pinCount.sprite = _pinCountSprite[score.pinCount];
        }

        break;      
    }               

    // Resizes the Image to the chosen sprite, so it takes that sprite's size rather than the
    // previous one's.
    _pinCount.SetNativeSize ();


    // 멘트 표시
    switch (state)
    {
    // Named results get their own banner sprite; STRIKE, DOUBLE, TURKEY and PERFECT_GAME have
    // banners, while the other strike-run states show digits instead.
    case Game.SPLIT_TYPE.ALL_SPARE:
        _noticeText.sprite = _spriteAllSpare;

        break;
    case Game.SPLIT_TYPE.BABY_SPLIT:
        _noticeText.sprite = _spriteBabySplit;

        break;
    case Game.SPLIT_TYPE.BEAD_POST:
        _noticeText.sprite = _spriteBeadPost;

        break;
    case Game.SPLIT_TYPE.BIG_FIVE:
        _noticeText.sprite = _spriteBigFive;

        break;
    case Game.SPLIT_TYPE.BIG_FOUR:
        _noticeText.sprite = _spriteBigFour;

        break;
    case Game.SPLIT_TYPE.CHARLTY:
        _noticeText.sprite = _spriteCharlty;

        break;
    case Game.SPLIT_TYPE.CHRISTMAS_TREE:
        _noticeText.sprite = _spriteChristmasTree;

        break;
    case Game.SPLIT_TYPE.CINNCINNATI:
        _noticeText.sprite = _spriteCinncinati;

        break;
    case Game.SPLIT_TYPE.CLOTHES_LINE:
        _noticeText.sprite = _spriteClothesLine;

        break;
    case Game.SPLIT_TYPE.DIME_STORE:
        _noticeText.sprite = _spriteDimeStore;

        break;
    case Game.SPLIT_TYPE.DOUBLE:
        _noticeText.sprite = _spriteDouble;

        break;
    case Game.SPLIT_TYPE.DOUBLE_WOOD:
        _noticeText.sprite = _spriteDoubleWood;

        break;
    // Any state without its own case hides the banner; placing default mid-switch does not change
    // which case matches.
    default :
        _noticeText.enabled = false;                    

        break;
    case Game.SPLIT_TYPE.FOUR_BAGGER:
    case Game.SPLIT_TYPE.FIVE_BAGGER:
    case Game.SPLIT_TYPE.SIX_BAGGER:
    case Game.SPLIT_TYPE.SEVEN_IN_A_ROW:
    case Game.SPLIT_TYPE.EIGHT_CONSECUTIVE_STRIKE:
    case Game.SPLIT_TYPE.NINE_CONSECUTIVE_STRIKE:
    case Game.SPLIT_TYPE.TEN_CONSECUTIVE_STRIKE:
    case Game.SPLIT_TYPE.ELEVEN_CONSECUTIVE_STRIKE:
    case Game.SPLIT_TYPE.OTHER_STRIKE:
        // The plain banner is swapped for _noticeTextStrike and the digit images.
        _noticeText.enabled = false;            
        // Shows the run as two digits, e.g. strikeCount 12 gives tens sprite 1 and units sprite 2;
        // below 10 the tens Image is not enabled here, so it stays hidden after noticeClosed.
        if(strikeCount / 10 > 0)
        {
            _strikeNumx0.enabled = true;
            _strikeNumx0.sprite = _strikeCountSprite[strikeCount / 10];
            _strikeNumx0.SetNativeSize();
        }               

        _strikeNum0x.enabled = true;
        _strikeNum0x.sprite = _strikeCountSprite[strikeCount % 10];
        _strikeNum0x.SetNativeSize();
        _noticeTextStrike.enabled = true;               

        break;
    case Game.SPLIT_TYPE.GREEK_CHURCH:
        _noticeText.sprite = _spriteGreekChurch;

        break;
    case Game.SPLIT_TYPE.GUTTER:
        _noticeText.sprite = _spriteGutter;

        break;
    case Game.SPLIT_TYPE.HEAVY_SPLIT:
        _noticeText.sprite = _spriteHeavySplit;

        break;
    case Game.SPLIT_TYPE.LILY:
        _noticeText.sprite = _spriteLily;

        break;
    case Game.SPLIT_TYPE.MISS:
        // Only MISS plays a sound in this switch; strikes and spares already played theirs above.
        SoundManager.PlaySound(_soundMiss, 1f);
        _noticeText.sprite = _spriteMiss;

        break;
    // NONE hides the banner, but the pin-count image stays visible.
    case Game.SPLIT_TYPE.NONE:
        _noticeText.enabled = false;                    

        break;
    case Game.SPLIT_TYPE.PERFECT_GAME:
        _noticeText.sprite = _spritePerfectGame;

        break;
    case Game.SPLIT_TYPE.POISON_IVY:
        _noticeText.sprite = _spritePoisonIvy;

        break;
    case Game.SPLIT_TYPE.SPARE:
        _noticeText.sprite = _spriteSpare;

        break;
    case Game.SPLIT_TYPE.SPLIT_MADE:
        _noticeText.sprite = _spriteSplitMade;

        break;
    case Game.SPLIT_TYPE.STRIKE:
        _noticeText.sprite = _spriteStrike;

        break;
    case Game.SPLIT_TYPE.TOAD_EYE:
        _noticeText.sprite = _spriteToadEye;

        break;
    case Game.SPLIT_TYPE.TURKEY:
        _noticeText.sprite = _spriteTurkey;

        break;
    }                   

    // The background follows whichever notice is shown, overriding the enable at the top; for NONE
    // and unmatched states only the pin-count image remains.
    _bg.enabled = _noticeText.enabled || _noticeTextStrike.enabled;
    if (_noticeText.enabled) 
    {
        // Sized only when shown, since hidden states keep whatever sprite was there before.
        _noticeText.SetNativeSize();
    }

    // The round only advances through this coroutine, one second later, so every call must reach
    // this line.
    StartCoroutine(noticeClosed(isStrike));
}               

/// <summary>
/// Runs after each notice: hides it, advances the round, then may animate the strike pin count into
/// the perfect gauge.
/// </summary>
IEnumerator noticeClosed(bool isStrike)
{
    yield return new WaitForSeconds(1f);

    _bg.enabled = false;
    _noticeText.enabled = false;
    _pinCount.enabled = false;
    _noticeTextStrike.enabled = false;
    _strikeNumx0.enabled = false;
    _strikeNum0x.enabled = false;
    
    // The round advances before the gauge animation, so the next round is already set while the
    // pin count is still flying.
    Game.Instance.setNextRound();                   

    // Only strikes in stage mode, outside bonus stages and while currentFrame is below
    // currentMaxFrame, feed the gauge; every other case ends here with the gauge unchanged.
    if(!isStrike)
    {
        yield break;
    }

    if (GameManager.Instance.gameMode != GameManager.GameModeType.STAGE)
    {
        yield break;
    }
    if (GameManager.Instance.isBonusStage == true)
    {
        yield break;
    }
    if (Game.Instance.currentFrame >= Game.Instance.currentMaxFrame)
    {
        yield break;
    }

    // Shown again after being hidden above, reusing the sprite setPinState chose.
    _pinCount.enabled = true;

    float time = 0f;
    float percent = 0f;
    // Uses the world position, not anchoredPosition, because the target is the gauge's world
    // position.
    Vector3 originPos = _pinCount.rectTransform.position;
    Vector3 bounceScale = new Vector3(1.1f,1.1f,1.1f);

    Color color = Color.white;
    // A 0.25 s bounce: scale rises to 1.1 at the halfway point and returns to 1; e.g. percent 0.25
    // and 0.75 both give 1.05.
    while (time <= 0.25f)
    {
        time += Time.deltaTime;

        percent = time / 0.25f;

        _pinCount.rectTransform.localScale = 
            percent < 0.5f ? 
                Vector3.Lerp(Vector3.one, bounceScale, percent * 2f) :
                Vector3.Lerp(bounceScale, Vector3.one, (percent - 0.5f) * 2f);

        yield return null;
    }

    time = 0f;
    // Over 0.5 s the image makes an eased move from its start to the gauge while its scale falls
    // from 1 to 0 and its alpha from 1 to 0.
    while (time <= 0.5f)
    {
        time += Time.deltaTime;

        percent = time / 0.5f;
        percent = Utils.EaseIn(percent);

        // The gauge position is read every frame, so the image follows the gauge even if the gauge
        // moves.
        _pinCount.rectTransform.position = Vector2.Lerp(originPos, _perfectGage.GetComponent<RectTransform>().position, percent);
        _pinCount.rectTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, percent);
        color.a = Mathf.Lerp(1,0,percent);
        _pinCount.color = color;

        yield return null;
    }

    // The gauge is updated only after the image has vanished into it, using player 1's strike
    // count.
    _perfectGage.setPerfectGage(Game.Instance.getStrikeCount(1));
}
}
