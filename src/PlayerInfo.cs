/*
 * Keeps the player's persistent progress, currency, items, settings, counters and achievement
 * flags in one singleton component that is created on first access and kept across scene loads.
 * Setters set _isDirty when a value changes, set _isCloud for values meant to sync to the cloud,
 * and then call save. save returns early unless _isDirty is set; otherwise it builds one JSON
 * object with getJsonSaveData, writes it to player.dat as a length-prefixed UTF-8 block followed
 * by a byte sum, and passes the same JSON to saveCloud. load checks that sum and hands the text to
 * jsonParse, which fills the backing fields directly, using a default for each missing key and
 * skipping any data whose save version is lower than the one in memory. Achievement unlocks,
 * progress steps and leaderboard uploads all go out through Adapter.Instance.send.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PlayerInfo : MonoBehaviour {
    /// <summary>
    /// Stays null until Instance is first read; afterwards it holds the component that Instance
    /// created.
    /// </summary>
    private static PlayerInfo _instance = null;

    /// <summary>
    /// An auto-property that getJsonSaveData does not write and jsonParse does not read, so its
    /// value is lost between sessions.
    /// </summary>
    public int level {
        get;set;
    }

    public static PlayerInfo Instance {
        get {
            // The first access builds a new GameObject with this component, and DontDestroyOnLoad
            // keeps it alive across scene changes. Every later access returns that same component.
            if (_instance == null)
            {
                var go = new GameObject("PlayerInfo");
                _instance = go.AddComponent<PlayerInfo>();
                DontDestroyOnLoad (go);
            }
            return _instance;
        }
    }

    #region save key
    /// <summary>
    /// These strings are the JSON property names shared by getJsonSaveData and jsonParse. If one is
    /// renamed, older saves fall back to that field's default when they load.
    /// </summary>
    private const string KEY_SAVE_VERSION    = "save_version";
    private const string KEY_SOUND           = "sound";
    private const string KEY_ITEM_SIZE_UP    = "item_sizeup";
    private const string KEY_ITEM_NOGUTTER   = "item_nogutter";
    private const string KEY_ITEM_BONUS_PIN  = "item_bonusPin";
    private const string KEY_ITEM_TWIN_BALL  = "item_twinball";
    private const string KEY_ITEM_GHOST_BALL = "item_ghostball";
    private const string KEY_DIAMOND         = "diamond";
    private const string KEY_GOLD            = "gold";
    private const string KEY_UUID            = "uuid";
    private const string KEY_CLEAR_LEVEL     = "clear_level";
    private const string KEY_CLEAR_GRADE     = "clear_grade";
    private const string KEY_CLEAR_BONUS_LEVEL  = "clear_bonus_level";
    private const string KEY_BONUS_REWARD_LEVEL = "bonus_reward_level";
    private const string KEY_BEST_SCORE      = "best_score";      // stage best score
    private const string KEY_FIRST_INGAME    = "first_ingame";
    private const string KEY_EQUIP_BALL      = "equip_ball";
    private const string KEY_OWNED_BALL      = "owned_ball";
    private const string KEY_FIRST_TIME      = "first_time";
    private const string KEY_REVIEW_GAME_PLAY_COUNT = "review_game_play_count";
    private const string KEY_REVIEW_VISIBLE_COUNT   = "review_visible_count";
    private const string KEY_USER_AGREE      = "agree_info";

    private const string KEY_ATTENDANCE_DAY = "attendance_day";
    // rank data
    private const string KEY_WIN             = "win";
    private const string KEY_DRAW            = "draw";
    private const string KEY_LOSE            = "lose";
    private const string KEY_MULTI_TOTAL_SCORE            = "multi_total_score";
    private const string KEY_MULTI_BEST_SCORE = "multi_best_score";
    private const string KEY_MULTI_STRIKE    = "multi_strike";
    private const string KEY_MULTI_SPARE     = "multi_spare";
    private const string KEY_MULTI_PERFECT   = "multi_perfect";
    private const string KEY_STAGE_STRIKE    = "stage_strike";
    private const string KEY_STAGE_SPARE     = "stage_spare";
    private const string KEY_STAGE_PERFECT   = "stage_perfect";

    // achi
    private const string KEY_ACHI_STAR_600   = "achi_star_600";
    private const string KEY_ACHI_STAR_900   = "achi_star_900";
    private const string KEY_ACHI_STAR_1200  = "achi_star_1200";
    private const string KEY_ACHI_CHIP_100M  = "achi_chip_100m";
    private const string KEY_ACHI_CHIP_5B    = "achi_chip_5b";
    private const string KEY_ACHI_WIN_500    = "achi_win_500";
    private const string KEY_ACHI_LOSE_100   = "achi_lose_100";
    private const string KEY_ACHI_STRIKE_1000  = "achi_strike_1000";
    private const string KEY_ACHI_SPARE_1000  = "achi_spare_1000";
    private const string KEY_ACHI_PERFECT_1000  = "achi_perfect_1000";
    #endregion
    /// <summary>
    /// _isDirty decides whether save writes anything at all. _isCloud decides whether saveCloud
    /// sends, and saveCloud clears it after sending. Only some setters raise _isCloud: currency,
    /// owned balls, items, clear levels, grades, best scores and win/draw/lose.
    /// </summary>
    private bool    _isDirty         = false;
    private bool    _isCloud         = false;
    /// <summary>
    /// getJsonSaveData raises this by one on every call, and jsonParse ignores incoming data whose
    /// version is lower.
    /// </summary>
    private int     _saveVersion     = 0;
    private bool    _isAgreeInfo     = false;
    private int     _diamond         = 0;
    [SerializeField]
    private long    _gold            = 5000;
    private int     _equipBall       = 0;
    /// <summary>
    /// One flag per ball index, 0 to 9; index 0 counts as owned whatever this array holds.
    /// </summary>
    private bool[]  _ownedBall       = new bool[10];
    [SerializeField]
    private int     _clearBonusLevel = 0;
    [SerializeField]
    private int     _bonusRewardLevel = 0;
    [SerializeField]
    private int     _clearLevel      = 0;
    private string  _uuid            = string.Empty;    // uuid
    /// <summary>
    /// Each item count starts at 2, and jsonParse uses the same default when a key is missing.
    /// </summary>
    private int     _item_sizeUp     = 2;             // event 보너스로 2개씩 지급 (9/27~11/3)
    private int     _item_noGutter   = 2;             // event 보너스로 2개씩 지급 (9/27~11/3)
    private int     _item_bonusPin   = 2;             // event 보너스로 2개씩 지급 (9/27~11/3)
    private int     _item_twinBall   = 2;             // event 보너스로 2개씩 지급 (9/27~11/3)
    private int     _item_ghostBall  = 2;             // event 보너스로 2개씩 지급 (9/27~11/3)
    private bool    _isSound         = true;          // sound on/off
    /// <summary>
    /// There are 1000 stages, stored at index stage-1; _bestScore below uses the same layout.
    /// </summary>
    private int[]   _clearGrade      = new int[1000]; // clear grade
    private int[]   _bestScore       = new int[1000];   // stage best score
    private bool    _isFirstIngame   = true;          // ui onboard
    private bool    _isFirstTime     = true;
    public  int     _reviewGamePlayCount = 0;
    /// <summary>
    /// Starts at 2. Its setter only ever lowers it, down to 0.
    /// </summary>
    public  int     _reviewVisibleCount = 2;
    private int _attendanceDay = 0;

    // rank
    private int _winCount = 0;
    private int _drawCount = 0;
    private int _loseCount = 0;
    private int _multiTotalScore = 0;
    private int _multiBestScore = 0;
    private int _multiStrikeCount = 0;
    private int _multiSpareCount = 0;
    private int _multiPerfectCount = 0;
    private int _stageStrikeCount = 0;
    private int _stageSpareCount = 0;
    private int _stagePerfectCount = 0;

    //achi
    private bool _achi_star_600 = false;
    private bool _achi_star_900 = false;
    private bool _achi_star_1200 = false;
    private bool _achi_chip_100m = false;
    private bool _achi_chip_5b = false;
    private bool _achi_win_500 = false;
    private bool _achi_lose_100 = false;
    private bool _achi_strike_1000 = false;
    private bool _achi_spare_1000 = false;
    private bool _achi_perfect_1000 = false;

    /// <summary>
    /// This object is reused by every getJsonSaveData call and its keys are overwritten each time.
    /// jsonParse declares a local with the same name, which hides this field inside that method.
    /// </summary>
    private JsonData data = new JsonData();

    /// <summary>
    /// Subscribers get the new value after the setter stores it, and again when jsonParse loads the
    /// value; goldDelegate works the same way.
    /// </summary>
    public delegate void refreshDiamond(int diamond);
    public event refreshDiamond diamondDelegate = null;

    public delegate void refreshChip(long chip);
    public event refreshChip goldDelegate = null;

    public delegate void changeBallEquip(int ballIndex);
    public event changeBallEquip ballDelegate = null;

    private int saveVersion {
        get {return _saveVersion;}
    }

    public bool isAgreeInfo {
        get { return _isAgreeInfo;}
        // This flag can only go from false to true; assigning false changes nothing, though save
        // is still called.
        set {
            if(value && _isAgreeInfo != value) {
                _isAgreeInfo = value;
                _isDirty = true;
            }

            save();
        }
    }

    // diamond
    public int Diamond {
        get { return _diamond; }
        // A change in either direction marks the value dirty and due for cloud sync. The value is
        // stored and diamondDelegate is raised even when unchanged, and save is called either way.
        set {
            if(_diamond != value) {
                _isDirty = true;
                _isCloud = true;
            }

            _diamond = value;
            if(diamondDelegate != null) {
                diamondDelegate(_diamond);
            }
            save();
        }
    }

    public long Gold {
        get { return _gold; }
        // Follows the same pattern as Diamond, with a long value and goldDelegate.
        set {
            if(_gold != value) {
                _isDirty = true;
                _isCloud = true;
            }

            _gold = value;
            if(goldDelegate != null) {
                goldDelegate(_gold);
            }
            save();
        }
    }

    public int equipBall {
        get {return _equipBall;}
        // Only an actual change marks dirty and raises ballDelegate with the new index. This value
        // does not set _isCloud, so on its own it does not trigger a cloud send.
        set {
            if(_equipBall != value) {
                _isDirty = true;
                _equipBall = value;
                if(ballDelegate != null)  ballDelegate(_equipBall);
            }
            save();
        }
    }

    /// <summary>
    /// Index 0 returns true without reading the array. Any other index is read from _ownedBall, so
    /// an index outside 0 to 9 throws IndexOutOfRangeException.
    /// </summary>
    public bool isOwnedBall(int index) {
        if(index == 0) return true;
        return _ownedBall[index];
    }

    /// <summary>
    /// This only turns ownership on; nothing here clears a flag. An index outside 0 to 9 throws
    /// before save is reached.
    /// </summary>
    public void setOwnedBall(int index) {
        if(!_ownedBall[index]) {
            _isDirty = true;
            _isCloud = true;
            _ownedBall[index] = true;
        }
        save();
    }

    /// <summary>
    /// Writes one 0 or 1 per slot, joined with '|'. For example, with balls 0 and 3 owned the
    /// result is "1|0|0|1|0|0|0|0|0|0".
    /// </summary>
    private string getOwnedBallSaveData() {
        string result = string.Empty;
        for(int i=0; i<_ownedBall.Length; ++i) {
            if(i == 0) {
                result = string.Format("{0}",(_ownedBall[i] ? 1:0));
            } else {
                result = string.Format("{0}|{1}",result,(_ownedBall[i] ? 1:0));
            }
        }
        return result;
    }

    /// <summary>
    /// An empty string splits into one empty entry, so the IsNullOrEmpty test keeps int.Parse away
    /// from it and every slot becomes false. Slots past the end of a short list become false,
    /// entries beyond ten are ignored, and any number other than 1 counts as not owned. A
    /// non-numeric entry makes int.Parse throw FormatException. For example, "1|1" gives owned
    /// balls 0 and 1.
    /// </summary>
    private void parseOwnedBallSaveData(string data) {
        string[] values = data.Split('|');
        for(int i=0; i<_ownedBall.Length; ++i) {
            if(i < values.Length && !string.IsNullOrEmpty(data)) {
                _ownedBall[i] = int.Parse(values[i]) == 1;
            } else {
                _ownedBall[i] = false;
            }
        }
        // Ball 0 is forced to owned after parsing, whatever the data held.
        _ownedBall[0] = true;
    }

    // uuid
    public string UUID {
        // When empty, the id is fetched from Adapter and cached in full in _uuid. The getter then
        // returns at most the last 12 characters; for example, a 36-character id yields only its
        // final 12. getJsonSaveData stores this shortened form.
        get {
            if(string.IsNullOrEmpty(_uuid)) {
                _uuid = Adapter.Instance.getUUID();
            }
            if(_uuid.Length > 12) return _uuid.Substring(_uuid.Length-12);
            return _uuid;
        }
        set {
            if(!string.Equals (_uuid, value)) {         // uuid는 bind 상황으로 cloud save를 하지 않는다.
                _isDirty = true;
                _uuid = value;
            }

            save();
        }
    }

    // event
    public int Item_SizeUp {
        // Follows the Diamond pattern without a delegate: a changed count marks dirty and cloud,
        // the value is stored anyway, and save runs. The other four item properties below work the
        // same way.
        set {
            if(_item_sizeUp != value) {
                _isDirty = true;
                _isCloud = true;
            }

            _item_sizeUp = value;
            save();
        }
        get {
            return _item_sizeUp;
        }
    }

    // event
    public int Item_NoGutter {
        set {
            if(_item_noGutter != value) {
                _isDirty = true;
                _isCloud = true;
            }

            _item_noGutter = value;
            save();
        }
        get {
            return _item_noGutter;
        }
    }

    // event
    public int Item_BonusPin {
        set {
            if(_item_bonusPin != value) {
                _isDirty = true;
                _isCloud = true;
            }

            _item_bonusPin = value;
            save ();
        }
        get {
            return _item_bonusPin;
        }
    }

    // event
    public int Item_TwinBall {
        set {
            if(_item_twinBall != value) {
                _isDirty = true;
                _isCloud = true;
            }

            _item_twinBall = value;
            save ();
        }
        get {
            return _item_twinBall;
        }
    }

    // event
    public int Item_GhostBall {
        set {
            if(_item_ghostBall != value) {
                _isDirty = true;
                _isCloud = true;
            }
            _item_ghostBall = value;
            save ();
        }
        get {
            return _item_ghostBall;
        }
    }

    // sound
    public bool IsSound {
        get {
            return _isSound;
        }
        // Every assignment marks dirty, even one that repeats the current value. The setter then
        // mutes SoundManager with the inverse flag and tells Game about the change, if a Game
        // instance exists.
        set {
            _isSound = value;
            _isDirty = true;

            SoundManager.SetMute(!_isSound);
            if(Game.Instance != null) Game.Instance.changedSound(_isSound);
            save();
        }
    }

    // best clear level
    public int clearBonusLevel {
        get {
            return _clearBonusLevel;
        }
        // This is a high-water mark: a value at or below the current one is ignored, but save
        // still runs.
        set {
            if(_clearBonusLevel < value) {
                _isDirty = true;
                _isCloud = true;
                _clearBonusLevel = value;
            }
            save ();
        }
    }

    // best reward level
    public int bonusRewardLevel {
        get {
            return _bonusRewardLevel;
        }
        // Like clearBonusLevel, this only ever rises.
        set {
            if(_bonusRewardLevel < value) {
                _isDirty = true;
                _isCloud = true;
                _bonusRewardLevel = value;
            }

            save();
        }
    }

    // best clear level
    public int clearLevel {
        get {
            return _clearLevel;
        }
        set {
            // Only a higher level is kept. Leaderboards are submitted after the field is updated,
            // so the upload carries the new level.
            if(_clearLevel < value) {
                _isDirty = true;
                _isCloud = true;
                _clearLevel = value;
                submitAllLeaderboards ();
            }
            save ();
        }
    }

    // total star
    public int totalStar {
        // Sums the grades of stages 1 to 1000, counting at most 3 per stage, so the total lies
        // between 0 and 3000. For example, grades 3, 5 and 1 add 3 + 3 + 1 = 7.
        get {
            int result = 0;
            int grade = 0;
            for(int i=0; i<1000; ++i) {
                grade = getClearGrade(i+1);
                if(grade > 3) result += 3;
                else result += grade;
            }
            return result;
        }
    }

    // clear grade
    // stage is global index
    public int getClearGrade(int stage) {
        // Stage numbers start at 1. Stage 0 or below, and stages above 1000, return grade 0.
        stage--; // stage, index
        if(stage < 0) return 0;
        if(_clearGrade.Length <= stage) return 0;
        return _clearGrade[stage];
    }

    // stage is global index
    public void setClearGrade(int stage, int grade) {
        // Out-of-range stages return before save. Within range, only a better grade replaces the
        // stored one; for example, a stored 2 stays 2 when 1 is reported and becomes 3 when 3 is
        // reported.
        stage--; // stage to index
        if(stage < 0) return;
        if(_clearGrade.Length <= stage) return;
        if(_clearGrade[stage] < grade) {
            _isDirty = true;
            _isCloud = true;
            _clearGrade[stage] = grade;
        }
        save();
    }

    // clear grade
    private string getClearGradeSaveData() {
        // Produces 1000 values joined by '|', in stage order, such as "3|2|0|...".
        string result = null;
        for(int i=0; i<_clearGrade.Length; ++i) {
            if(i == 0) result = string.Format("{0}", _clearGrade[i]);
            else result = string.Format("{0}|{1}", result, _clearGrade[i]);
        }
        return result;
    }

    // clear grade
    private void parseClearGradeSaveData(string strData) {
        // An empty string sets every grade to 0. A short list leaves the remaining stages at 0,
        // extra entries are ignored, and a non-numeric entry throws FormatException.
        string[] values = strData.Split('|');
        for(int i=0; i<_clearGrade.Length; ++i) {
            if(i < values.Length && !string.IsNullOrEmpty(strData)) _clearGrade[i] = int.Parse (values[i]);
            else _clearGrade[i] = 0;
        }
    }

    // stage is global index
    public int getBestScore(int stage) {
        // Stages count from 1, so stage 0 or below returns 0.
        stage--; // stage to index
        if(stage < 0) return 0;

        return _bestScore[stage];
    }

    // stage is global index
    public bool setBestScore(int stage, int score) {
        // Returns true only when the new score beats the stored best. An out-of-range stage
        // returns false without calling save.
        bool result = false;

        stage--; // stage to index
        if(stage < 0) return false;
        if(stage >= _bestScore.Length)
            return result;

        if(_bestScore[stage] < score) {
            _isCloud = true;
            _isDirty = true;
            _bestScore[stage] = score;
            result = true;
        }
        save();

        return result;
    }

    // best score
    private string getBestScoreSaveData() {
        // This uses the same pipe-joined layout as the grade data, one score per stage.
        string result = null;
        for(int i=0; i<_bestScore.Length; ++i) {
            if(i == 0) result = string.Format("{0}", _bestScore[i]);
            else result = string.Format("{0}|{1}", result, _bestScore[i]);
        }
        return result;
    }

    // best score
    private void parseBestScoreSaveData(string strData) {
        // This follows the same parsing rules as parseClearGradeSaveData: empty input gives all
        // zeros and missing entries become 0.
        string[] values = strData.Split('|');
        for(int i=0; i<_bestScore.Length; ++i) {
            if(i < values.Length && !string.IsNullOrEmpty(strData)) _bestScore[i] = int.Parse(values[i]);
            else _bestScore[i] = 0;
        }
    }

    // rank
    public int totalPlay {
        // The sum of the three result counters, derived each time it is read rather than stored.
        get {return win+lose+draw;}
    }

    public int win {
        get {return _winCount;}
        // Win counts only rise, and a rise uploads all leaderboards, which include the win count.
        set {
            if(_winCount < value) {
                _isDirty = true;
                _isCloud = true;
                _winCount = value;
                submitAllLeaderboards();
            }
            save();
        }
    }

    public int draw {
        get { return _drawCount; }
        // Draw and loss counts only rise and are marked for cloud sync; they trigger no
        // leaderboard upload.
        set {
            if(_drawCount < value) {
                _isDirty = true;
                _isCloud = true;
                _drawCount = value;
            }
            save();
        }
    }

    public int lose {
        get { return _loseCount; }
        set {
            if(_loseCount < value) {
                _isDirty = true;
                _isCloud = true;
                _loseCount = value;
            }
            save();
        }
    }

    public int multiTotalScore {
        get { return _multiTotalScore; }
        // This rises only and does not set _isCloud; multiBestScore below behaves the same way.
        set {
            if(_multiTotalScore < value) {
                _isDirty = true;
                _multiTotalScore = value;
            }
            save();
        }
    }

    public int multiBestScore {
        get { return _multiBestScore; }
        set {
            if(_multiBestScore < value) {
                _isDirty = true;
                _multiBestScore = value;
            }
            save();
        }
    }

    public int multiStrikeCount {
        get { return _multiStrikeCount; }
        // A rise uploads the leaderboards because strike totals, multi plus stage, are one of the
        // uploaded values. The spare counters below do the same for the spare board.
        set {
            if(_multiStrikeCount < value) {
                _isDirty = true;
                _multiStrikeCount = value;
                submitAllLeaderboards();
            }
            save();
        }
    }

    public int multiSpareCount {
        get { return _multiSpareCount; }
        set {
            if(_multiSpareCount < value) {
                _isDirty = true;
                _multiSpareCount = value;
                submitAllLeaderboards();
            }
            save();
        }
    }

    public int multiPerfectCount {
        get { return _multiPerfectCount; }
        set {
            // Perfect counts feed only the perfect achievement in checkAchievements, so a rise
            // uploads nothing.
            if(_multiPerfectCount < value) {
                _isDirty = true;
                _multiPerfectCount = value;
            }
            save();
        }
    }

    public int stageStrikeCount {
        get { return _stageStrikeCount; }
        set {
            if(_stageStrikeCount < value) {
                _isDirty = true;
                _stageStrikeCount = value;
                submitAllLeaderboards();
            }
            save();
        }
    }

    public int stageSpareCount {
        get { return _stageSpareCount; }
        set {
            if(_stageSpareCount < value) {
                _isDirty = true;
                _stageSpareCount = value;
                submitAllLeaderboards();
            }
            save();
        }
    }

    public int stagePerfectCount {
        get { return _stagePerfectCount; }
        set {
            if(_stagePerfectCount < value) {
                _isDirty = true;
                _stagePerfectCount = value;
            }
            save();
        }
    }

    // achievements
    private bool achi_star_600 {
        // Achievement flags can only be switched on and are set only from checkAchievements;
        // assigning false is ignored. The nine flags below follow the same rule.
        get { return _achi_star_600; }
        set {
            if(value && value != _achi_star_600) {
                _isDirty = true;
                _achi_star_600 = value;
            }
            save();
        }
    }

    private bool achi_star_900 {
        get { return _achi_star_900; }
        set {
            if(value && value != _achi_star_900) {
                _isDirty = true;
                _achi_star_900 = value;
            }
            save();
        }
    }

    private bool achi_star_1200 {
        get { return _achi_star_1200; }
        set {
            if(value && value != _achi_star_1200) {
                _isDirty = true;
                _achi_star_1200 = value;
            }
            save();
        }
    }

    private bool achi_chip_100m {
        get { return _achi_chip_100m; }
        set {
            if(value && value != _achi_chip_100m) {
                _isDirty = true;
                _achi_chip_100m = value;
            }
            save();
        }
    }

    private bool achi_chip_5b {
        get { return _achi_chip_5b; }
        set {
            if(value && value != _achi_chip_5b) {
                _isDirty = true;
                _achi_chip_5b = value;
            }
            save();
        }
    }
    private bool achi_win_500 {
        get { return _achi_win_500; }
        set {
            if(value && value != _achi_win_500) {
                _isDirty = true;
                _achi_win_500 = value;
            }
            save();
        }
    }

    private bool achi_lose_100 {
        get { return _achi_lose_100; }
        set {
            if(value && value != _achi_lose_100) {
                _isDirty = true;
                _achi_lose_100 = value;
            }
            save();
        }
    }

    private bool achi_strike_1000 {
        get { return _achi_strike_1000; }
        set {
            if(value && value != _achi_strike_1000) {
                _isDirty = true;
                _achi_strike_1000 = value;
            }
            save();
        }
    }

    private bool achi_spare_1000 {
        get { return _achi_spare_1000; }
        set {
            if(value && value != _achi_spare_1000) {
                _isDirty = true;
                _achi_spare_1000 = value;
            }
            save();
        }
    }
    private bool achi_perfect_1000 {
        get { return _achi_perfect_1000; }
        set {
            if(value && value != _achi_perfect_1000) {
                _isDirty = true;
                _achi_perfect_1000 = value;
            }
            save();
        }
    }

    // first in game
    public bool isFirstIngame {
        // Reading this property is itself the one-time trigger. The first read after the flag is
        // set returns true, clears the flag and saves; every later read returns false.
        get {
            if(_isFirstIngame) {
                _isDirty = true;
                _isFirstIngame = false;
                save();
                return true;
            }
            return false;
        }
    }

    // version 2.0
    public bool isFirstTime {
        get { return _isFirstTime;}
        // This can only go from true to false.
        set {
            if(!value && _isFirstTime != value) {
                _isDirty = true;
                _isFirstTime = value;
            }
            save();
        }
    }

    // version 2.0
    public int reviewGamePlayCount {
        get { return _reviewGamePlayCount; }
        // This only rises.
        set {
            if(_reviewGamePlayCount < value) {
                _isDirty = true;
                _reviewGamePlayCount = value;
            }
            save();
        }
    }

    // version 2.0
    public int reviewVisibleCount {
        get { return _reviewVisibleCount; }
        set {
            // Negative values become 0, and only a lower value is kept. For example, from 2,
            // assigning 5 is ignored and assigning -1 stores 0.
            if(value < 0) value = 0;
            if(_reviewVisibleCount > value) {
                _isDirty = true;
                _reviewVisibleCount = value;
            }
            save();
        }
    }

    // attendance
    public int attendanceDay
    {
        get { return _attendanceDay; }
        set
        {
            // Only a later day replaces the stored one.
            if(value > _attendanceDay)
            {
                _isDirty = true;
                _attendanceDay = value;
            }
            save ();
        }
    }

    // from game manager
    public void checkAchievements() {
        // Each unlock is sent at most once. Its flag is then set through the private setter, which
        // saves, so the unlock is not sent again. The thresholds are 600, 900 and 1200 total
        // stars, gold of 100000000 and 5000000000, 500 wins and 100 losses.
        int step;

        // star achievements
        int star = totalStar;
        if(star >= 600 && !achi_star_600) {
            Adapter.Instance.send(MESSAGE.ACHI_UNLOCK,"YOUR_ACHIEVEMENT_ID_STAR_600");
            achi_star_600 = true;
        }
        if(star >= 900 && !achi_star_900) {
            Adapter.Instance.send(MESSAGE.ACHI_UNLOCK,"YOUR_ACHIEVEMENT_ID_STAR_900");
            achi_star_900 = true;
        }
        if(star >= 1200 && !achi_star_1200) {
            Adapter.Instance.send(MESSAGE.ACHI_UNLOCK,"YOUR_ACHIEVEMENT_ID_STAR_1200");
            achi_star_1200 = true;
        }

        if(Gold >= 100000000 && !achi_chip_100m) {
            Adapter.Instance.send(MESSAGE.ACHI_UNLOCK,"YOUR_ACHIEVEMENT_ID_CHIP_100M");
            achi_chip_100m = true;
        }
        if(Gold >= 5000000000 && !achi_chip_5b) {
            Adapter.Instance.send(MESSAGE.ACHI_UNLOCK,"YOUR_ACHIEVEMENT_ID_CHIP_5B");
            achi_chip_5b = true;
        }

        if(win >= 500 && !achi_win_500) {
            Adapter.Instance.send(MESSAGE.ACHI_UNLOCK,"YOUR_ACHIEVEMENT_ID_WIN_500");
            achi_win_500 = true;
        }
        if(lose >= 100 && !achi_lose_100) {
            Adapter.Instance.send(MESSAGE.ACHI_UNLOCK,"YOUR_ACHIEVEMENT_ID_LOSE_100");
            achi_lose_100 = true;
        }

        // The step achievements send the combined multi plus stage count as progress on every call
        // until that count reaches 1000. For example, 400 + 650 = 1050 is sent once and the flag
        // turns on, which stops later sends.
        step = multiStrikeCount + stageStrikeCount;
        if(!achi_strike_1000) {
            Adapter.Instance.send(MESSAGE.ACHI_STEP,"YOUR_ACHIEVEMENT_ID_STRIKE_1000",step);
            achi_strike_1000 = step >= 1000;
        }
        step = multiSpareCount + stageSpareCount;
        if(!achi_spare_1000) {
            Adapter.Instance.send(MESSAGE.ACHI_STEP,"YOUR_ACHIEVEMENT_ID_SPARE_1000",step);
            achi_spare_1000 = step >= 1000;
        }
        step = multiPerfectCount + stagePerfectCount;
        if(!achi_perfect_1000) {
            Adapter.Instance.send(MESSAGE.ACHI_STEP,"YOUR_ACHIEVEMENT_ID_PERFECT_1000",step);
            achi_perfect_1000 = step >= 1000;
        }
    }

    // rank update
    public void submitAllLeaderboards() {
        // Uploads four values in one go: clear level, wins, combined strikes and combined spares.
        Adapter.Instance.send(MESSAGE.LEADER_UPLOAD,"YOUR_LEADERBOARD_ID_CLEAR_LEVEL",clearLevel);
        Adapter.Instance.send(MESSAGE.LEADER_UPLOAD,"YOUR_LEADERBOARD_ID_WIN",win);
        Adapter.Instance.send(MESSAGE.LEADER_UPLOAD,"YOUR_LEADERBOARD_ID_STRIKE",multiStrikeCount + stageStrikeCount);
        Adapter.Instance.send(MESSAGE.LEADER_UPLOAD,"YOUR_LEADERBOARD_ID_SPARE",multiSpareCount + stageSpareCount);
    }

    #region saves

    // local save
    public void save() {
        // No changes flagged means no file write and no cloud attempt.
        if(!_isDirty) return;

        // json save data
        string strData = getJsonSaveData();

        // local save
        string filePath = string.Format("{0}{1}", Application.persistentDataPath, "/player.dat");

        // The file layout is a 4-byte length, then the UTF-8 bytes, then an 8-byte sum of the byte
        // values; BinaryWriter writes the numbers little-endian. FileMode.Create replaces any
        // older file. For example, the JSON "{}" is stored as length 2, bytes 123 and 125, and sum
        // 248.
        byte[] buffer = Encoding.UTF8.GetBytes(strData);
        FileStream fs = new FileStream(filePath, FileMode.Create);
        BinaryWriter bw = new BinaryWriter(fs);

        int length = buffer.Length;
        bw.Write(length);
        bw.Write(buffer);

        // The sum uses long because each byte adds up to 255 and the JSON holds thousands of
        // bytes.
        long sum = 0;
        for(long i = 0; i < buffer.Length; ++i) sum += buffer[i];
        bw.Write(sum);

        // The file is closed before the cloud step, so the local write is complete whatever
        // saveCloud does.
        bw.Close();
        fs.Close();

        // cloud save
        saveCloud(strData);
    }

    /// <summary>
    /// Sets both the local cloud flag and the GameManager permission, then lets saveCloud build
    /// fresh JSON because no string is passed in.
    /// </summary>
    public void saveCloudForce() {
        _isCloud = true;
        GameManager.Instance.isCloudSaveAble = true;
        saveCloud ();
    }

    public void saveCloud(string jsonData = null) {
        // Sends only when cloud-worthy data changed and GameManager allows cloud saves. _isCloud
        // is cleared before sending, and the JSON passed in from save is reused instead of being
        // built a second time.
        if(_isCloud && GameManager.Instance.isCloudSaveAble) {
            _isCloud = false;
            if(string.IsNullOrEmpty(jsonData))
                jsonData = getJsonSaveData();
            Adapter.Instance.send(MESSAGE.SAVE_SAVEDGAME,jsonData);
        }
    }

    // local load
    public void load() {
		string filePath = string.Format ("{0}{1}", Application.persistentDataPath, "/player.dat");

		byte[] buffer = null;

		// With no file, the in-memory defaults stay as they are.
		if(!File.Exists(filePath)) return;
		FileStream fs = new FileStream (filePath, FileMode.Open);
		BinaryReader reader = new BinaryReader (fs);

		try {
			// Reads the fields in the order save wrote them. If the recomputed sum differs from
			// the stored one, the method returns without parsing.
			int fileLength = reader.ReadInt32 ();
			buffer = reader.ReadBytes (fileLength);
			long sum = reader.ReadInt64 ();

			long checkSum = 0;
			for (long i = 0; i < fileLength; ++i)
				checkSum += buffer [i];

            if (!sum.Equals (checkSum)) {
                reader.Close ();
                fs.Close ();
                return;
            } else {
                // Bad JSON or a value of the wrong type makes jsonParse throw, and the catch below
                // stops it there, so fields assigned before the failing key keep their new values.
                jsonParse (Encoding.UTF8.GetString (buffer));
            }
		} catch (System.Exception) {
			// a truncated or unreadable file is left unread, as one whose checksum fails
		}
		
		reader.Close ();
		fs.Close ();
	}

    // json
    public string getJsonSaveData() {
        // Each call raises the version, so every local write or cloud send carries a higher number
        // than the one before. Most values are read through their public getters; the UUID getter
        // may fetch an id from Adapter.
        data[KEY_SAVE_VERSION]      = ++_saveVersion;
        data[KEY_USER_AGREE]        = isAgreeInfo;
        data[KEY_SOUND]             = IsSound;
        data[KEY_DIAMOND]           = Diamond;
        data[KEY_GOLD]              = Gold;
        data[KEY_EQUIP_BALL]        = equipBall;
        data[KEY_OWNED_BALL]        = getOwnedBallSaveData();
        data[KEY_UUID]              = UUID;
        data[KEY_FIRST_TIME]        = isFirstTime;
        data[KEY_REVIEW_GAME_PLAY_COUNT] = reviewGamePlayCount;
        data[KEY_REVIEW_VISIBLE_COUNT]   = reviewVisibleCount;
        data[KEY_ATTENDANCE_DAY]    = attendanceDay;
        data[KEY_ITEM_SIZE_UP]      = Item_SizeUp;
        data[KEY_ITEM_BONUS_PIN]    = Item_BonusPin;
        data[KEY_ITEM_NOGUTTER]     = Item_NoGutter;
        data[KEY_ITEM_TWIN_BALL]    = Item_TwinBall;
        data[KEY_ITEM_GHOST_BALL]   = Item_GhostBall;
        data[KEY_CLEAR_LEVEL]       = clearLevel;
        data[KEY_CLEAR_BONUS_LEVEL] = clearBonusLevel;
        data[KEY_BONUS_REWARD_LEVEL] = bonusRewardLevel;
        data[KEY_CLEAR_GRADE]       = getClearGradeSaveData();
        data[KEY_BEST_SCORE]        = getBestScoreSaveData();
        data[KEY_WIN]               = win;
        data[KEY_DRAW]              = draw;
        data[KEY_LOSE]              = lose;
        data[KEY_MULTI_TOTAL_SCORE] = multiTotalScore;
        data[KEY_MULTI_BEST_SCORE]  = multiBestScore;
        data[KEY_MULTI_STRIKE]      = multiStrikeCount;
        data[KEY_MULTI_SPARE]       = multiSpareCount;
        data[KEY_MULTI_PERFECT]     = multiPerfectCount;
        data[KEY_STAGE_STRIKE]      = stageStrikeCount;
        data[KEY_STAGE_SPARE]       = stageSpareCount;
        data[KEY_STAGE_PERFECT]     = stagePerfectCount;

        data[KEY_ACHI_STAR_600]    = achi_star_600;
        data[KEY_ACHI_STAR_900]    = achi_star_900;
        data[KEY_ACHI_STAR_1200]    = achi_star_1200;
        data[KEY_ACHI_CHIP_100M]    = achi_chip_100m;
        data[KEY_ACHI_CHIP_5B]    = achi_chip_5b;
        data[KEY_ACHI_WIN_500]    = achi_win_500;
        data[KEY_ACHI_LOSE_100]    = achi_lose_100;
        data[KEY_ACHI_STRIKE_1000]    = achi_strike_1000;
        data[KEY_ACHI_SPARE_1000]    = achi_spare_1000;
        data[KEY_ACHI_PERFECT_1000]    = achi_perfect_1000;
        // The backing field is read directly because the isFirstIngame getter would consume the
        // flag and save.
        data[KEY_FIRST_INGAME]      = _isFirstIngame;

        return data.ToJson ();
    }

    public void jsonParse(string json) {
        if(string.IsNullOrEmpty(json)) return;

        JsonData data = JsonMapper.ToObject(json);
        // A missing version counts as 0. Data is applied when its version equals or exceeds the
        // one in memory; for example, with 7 in memory, incoming version 5 is ignored and version
        // 7 is applied.
        int localSaveVersion = data.Keys.Contains(KEY_SAVE_VERSION) ? (int)data [KEY_SAVE_VERSION]:0;

        // local load
        if(localSaveVersion < saveVersion) return;
        // From here on, fields are assigned directly, bypassing the setters. That means no save,
        // no dirty or cloud flags and no leaderboard upload; only the diamond and gold delegates
        // are raised, further down.
        _saveVersion = localSaveVersion;
        _isAgreeInfo = data.Keys.Contains(KEY_USER_AGREE) ? (bool)data[KEY_USER_AGREE] : false;
        _isSound = data.Keys.Contains(KEY_SOUND) ? (bool)data [KEY_SOUND] : true;
        // Applied here because the IsSound setter, which normally applies the mute, is bypassed.
        SoundManager.SetMute(!_isSound);
        _diamond = data.Keys.Contains(KEY_DIAMOND) ? (int)data [KEY_DIAMOND] : 0;
        // LitJson reads a number as int when it fits, otherwise as long, so IsLong picks the
        // matching cast. For example, 5000 comes back as int and 5000000000 as long.
        _gold = data.Keys.Contains(KEY_GOLD) ? data[KEY_GOLD].IsLong ? (long)data[KEY_GOLD] : (int)data[KEY_GOLD] : 5000;
        _equipBall = data.Keys.Contains(KEY_EQUIP_BALL) ? (int)data [KEY_EQUIP_BALL] : 0;
        // A missing key passes an empty string, which clears every slot except ball 0.
        parseOwnedBallSaveData(data.Keys.Contains(KEY_OWNED_BALL)?(string)data[KEY_OWNED_BALL]:string.Empty);
        _uuid = data.Keys.Contains(KEY_UUID) ? (string)data[KEY_UUID] : string.Empty;
        // Listeners are told only after both currency fields hold their loaded values.
        if(diamondDelegate != null) diamondDelegate(Diamond);
        if(goldDelegate != null) goldDelegate(Gold);
        _isFirstTime = data.Keys.Contains(KEY_FIRST_TIME) ? (bool)data[KEY_FIRST_TIME] : true;
        _reviewGamePlayCount = data.Keys.Contains(KEY_REVIEW_GAME_PLAY_COUNT) ? (int)data[KEY_REVIEW_GAME_PLAY_COUNT] : 0;
        _reviewVisibleCount = data.Keys.Contains(KEY_REVIEW_VISIBLE_COUNT) ? (int)data[KEY_REVIEW_VISIBLE_COUNT] : 2;
        _attendanceDay = data.Keys.Contains(KEY_ATTENDANCE_DAY) ? (int)data[KEY_ATTENDANCE_DAY] : 0;
        _item_sizeUp = data.Keys.Contains(KEY_ITEM_SIZE_UP) ? (int)data[KEY_ITEM_SIZE_UP] : 2;
        _item_bonusPin = data.Keys.Contains(KEY_ITEM_BONUS_PIN) ? (int)data[KEY_ITEM_BONUS_PIN] : 2;
        _item_noGutter = data.Keys.Contains(KEY_ITEM_NOGUTTER) ? (int)data[KEY_ITEM_NOGUTTER] : 2;
        _item_twinBall = data.Keys.Contains(KEY_ITEM_TWIN_BALL) ? (int)data[KEY_ITEM_TWIN_BALL] : 2;
        _item_ghostBall = data.Keys.Contains(KEY_ITEM_GHOST_BALL) ? (int)data[KEY_ITEM_GHOST_BALL] : 2;
        _clearLevel = data.Keys.Contains(KEY_CLEAR_LEVEL) ? (int)data[KEY_CLEAR_LEVEL] : 0;
        _clearBonusLevel = data.Keys.Contains(KEY_CLEAR_BONUS_LEVEL) ? (int)data[KEY_CLEAR_BONUS_LEVEL] : 0;
        _bonusRewardLevel = data.Keys.Contains(KEY_BONUS_REWARD_LEVEL) ? (int)data[KEY_BONUS_REWARD_LEVEL] : 0;

        // A missing key passes an empty string, which resets all 1000 grades or scores to 0.
        parseClearGradeSaveData(data.Keys.Contains(KEY_CLEAR_GRADE)?(string)data[KEY_CLEAR_GRADE]:string.Empty);
        parseBestScoreSaveData(data.Keys.Contains(KEY_BEST_SCORE)?(string)data[KEY_BEST_SCORE]:string.Empty);
        _winCount = data.Keys.Contains(KEY_WIN) ? (int)data[KEY_WIN] : 0;
        _drawCount = data.Keys.Contains(KEY_DRAW) ? (int)data[KEY_DRAW] : 0;
        _loseCount = data.Keys.Contains(KEY_LOSE) ? (int)data[KEY_LOSE] : 0;
        _multiTotalScore = data.Keys.Contains(KEY_MULTI_TOTAL_SCORE) ? (int)data[KEY_MULTI_TOTAL_SCORE] : 0;
        _multiBestScore = data.Keys.Contains(KEY_MULTI_BEST_SCORE) ? (int)data[KEY_MULTI_BEST_SCORE] : 0;
        _multiStrikeCount = data.Keys.Contains(KEY_MULTI_STRIKE) ? (int)data[KEY_MULTI_STRIKE] : 0;
        _multiSpareCount = data.Keys.Contains(KEY_MULTI_SPARE) ? (int)data[KEY_MULTI_SPARE] : 0;
        _multiPerfectCount = data.Keys.Contains(KEY_MULTI_PERFECT) ? (int)data[KEY_MULTI_PERFECT] : 0;
        _stageStrikeCount = data.Keys.Contains(KEY_STAGE_STRIKE) ? (int)data[KEY_STAGE_STRIKE] : 0;
        _stageSpareCount = data.Keys.Contains(KEY_STAGE_SPARE) ? (int)data[KEY_STAGE_SPARE] : 0;
        _stagePerfectCount = data.Keys.Contains(KEY_STAGE_PERFECT) ? (int)data[KEY_STAGE_PERFECT] : 0;

        _achi_star_600    = data.Keys.Contains(KEY_ACHI_STAR_600)?(bool)data[KEY_ACHI_STAR_600]:false;
        _achi_star_900    = data.Keys.Contains(KEY_ACHI_STAR_900)?(bool)data[KEY_ACHI_STAR_900]:false;
        _achi_star_1200    = data.Keys.Contains(KEY_ACHI_STAR_1200)?(bool)data[KEY_ACHI_STAR_1200]:false;
        _achi_chip_100m    = data.Keys.Contains(KEY_ACHI_CHIP_100M)?(bool)data[KEY_ACHI_CHIP_100M]:false;
        _achi_chip_5b    = data.Keys.Contains(KEY_ACHI_CHIP_5B)?(bool)data[KEY_ACHI_CHIP_5B]:false;
        _achi_win_500    = data.Keys.Contains(KEY_ACHI_WIN_500)?(bool)data[KEY_ACHI_WIN_500]:false;
        _achi_lose_100    = data.Keys.Contains(KEY_ACHI_LOSE_100)?(bool)data[KEY_ACHI_LOSE_100]:false;
        _achi_strike_1000    = data.Keys.Contains(KEY_ACHI_STRIKE_1000)?(bool)data[KEY_ACHI_STRIKE_1000]:false;
        _achi_spare_1000    = data.Keys.Contains(KEY_ACHI_SPARE_1000)?(bool)data[KEY_ACHI_SPARE_1000]:false;
        _achi_perfect_1000    = data.Keys.Contains(KEY_ACHI_PERFECT_1000)?(bool)data[KEY_ACHI_PERFECT_1000]:false;
        // A missing key defaults to true, matching the field's initial value, so the one-time
        // trigger fires again.
        _isFirstIngame      = data.Keys.Contains(KEY_FIRST_INGAME) ? (bool)data[KEY_FIRST_INGAME] : true;
    }
    #endregion
}
