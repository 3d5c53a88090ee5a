/*
 * Builds, saves and reloads stage layouts. One stage file holds background, lane, frame count and
 * score/reward thresholds, and one frame file per level and frame index holds every obstacle's
 * placement and motion. Both are pipe-separated strings written as an int32 character count
 * followed by the characters under the project's Resources folder, then read back through
 * Resources.Load as TextAssets. _level, _selectFrame and _isBonusStage choose the file for saving
 * and loading, switching between the Map/Frame and BMap/BFrame folders. In play mode loadStageData
 * also pushes the thresholds into GameManager and Game, and convertStage and convertFrame produce
 * the same files from CSV tables.
 */
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

public class MapTools : MonoBehaviour
{
    [HideInInspector]
    public int _level;
    [HideInInspector]
    public bool _isBonusStage;

    [SerializeField]
    private GameObject[] _obstacleList;
    [SerializeField]
    private GameObject _backgroundParents;
    [SerializeField]
    private GameObject[] _backgroundList;
    [SerializeField]
    private GameObject[] _laneList;

    private BGType _bgType;
    private LaneType _laneType;

    [HideInInspector]
    public Obstacle.ObstacleType _createObstacleType;

    [HideInInspector]
    public int _rewardChip;
    [HideInInspector]
    public int _selectFrame;
    /// <summary>
    /// Indices 0 to 2 are the three score tiers and 3 is the perfect tier, as loadStageData copies
    /// them into GameManager; _reward and _rewardType follow the same order.
    /// </summary>
    [HideInInspector]
    public int[] _score = new int[4];
    [HideInInspector]
    public int[] _reward = new int[4];
    [HideInInspector]
    public RewardType[] _rewardType = new RewardType[4];
    /// <summary>
    /// Number of frames the stage has; it is saved in the stage file and, in play mode, copied into
    /// both of Game's max frame values.
    /// </summary>
    [HideInInspector]
    public int _frameCount = 3;

    [HideInInspector]
    public BGType bgType
    {
        get { return _bgType; }
        set { _bgType = value; }
    }

    [HideInInspector]
    public LaneType laneType
    {
        get { return _laneType; }
        set { _laneType = value; }
    }

    /// <summary>
    /// Saves the stage file and then the currently selected frame; both overwrite any existing file
    /// for the same level.
    /// </summary>
    public void generateMapfile()
    {
        saveStageData();
        saveFrameData();
    }

    private void saveStageData()
    {
        string mapData = string.Empty;

        mapData = string.Format("{0}", _bgType.ToString());
        mapData = string.Format("{0}|{1}", mapData, _laneType.ToString());
        mapData = string.Format("{0}|{1}", mapData, _frameCount.ToString());
        // Field layout, which loadStageData reads by index: 0 background, 1 lane, 2 frame count,
        // then score/reward pairs at 3-4, 5-6, 7-8 and 9-10.
        for (int i = 0; i < 4; i++)
        {
            mapData = string.Format("{0}|{1}|{2}", mapData, _score[i], _reward[i]);
        }

        // Bonus stages append the reward chip at index 11 and four reward types at 12 to 15;
        // regular stage files end at index 10.
        if (_isBonusStage)
        {
            mapData = string.Format("{0}|{1}", mapData, _rewardChip);
            for (int i = 0; i < 4; i++)
            {
                mapData = string.Format("{0}|{1}", mapData, _rewardType[i]);
            }
        }

        string path = string.Empty;
        if (_isBonusStage)
        {
            getFilePath("BMap/" + _level.ToString() + ".bytes", out path);
        }
        else
        {
            getFilePath("Map/" + _level.ToString() + ".bytes", out path);
        }

        // FileMode.Create truncates any existing file; the int32 length written first tells the
        // reader how many characters ReadChars must take.
        FileStream fs = new FileStream(path, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(fs);

        char[] data = mapData.ToCharArray();
        int count = mapData.Length;

        writer.Write(count);
        writer.Write(data);
        writer.Close();
        fs.Close();
    }

    private void saveFrameData()
    {
        string frameData = string.Empty;

        // GetComponentsInChildren without arguments skips inactive obstacles, so only active ones
        // are saved, in hierarchy order.
        Obstacle[] obstacles = gameObject.GetComponentsInChildren<Obstacle>();
        for (int i = 0; i < obstacles.Length; i++)
        {
            if (i == 0)
            {
                frameData = string.Format("{0}", obstacles[i]._type.ToString());
            }
            else
            {
                frameData = string.Format("{0}|{1}", frameData, obstacles[i]._type.ToString());
            }

            // Each obstacle adds eight fields in this order: type, action, local position, body
            // rotation, body scale, target world position, extra value, stop time; loadFrameData
            // reads them back in steps of eight.
            frameData = string.Format("{0}|{1}", frameData, obstacles[i]._action.ToString());
            // Vectors are written as "(x, y, z)" text, which Vector3Parsing later splits; the R
            // format keeps the float components round-trippable.
            frameData = string.Format("{0}|{1}", frameData, obstacles[i].transform.localPosition.ToString("R"));
            frameData = string.Format("{0}|{1}", frameData, obstacles[i].obstacleRotation.ToString("R"));
            frameData = string.Format("{0}|{1}", frameData, obstacles[i].obstacleScale.ToString("R"));
            frameData = string.Format("{0}|{1}", frameData, obstacles[i].getTargetPosition().ToString("R"));
            frameData = string.Format("{0}|{1}", frameData, obstacles[i].getExtraValue().ToString(CultureInfo.InvariantCulture));
            frameData = string.Format("{0}|{1}", frameData, obstacles[i].getStopTime().ToString(CultureInfo.InvariantCulture));
        }

        // With no active obstacles frameData stays empty, so a zero-length file is written and
        // loadFrameData later treats it as having no obstacles.
        string path = string.Empty;
        if (_isBonusStage)
        {
            getFilePath("BFrame/" + _level.ToString() + "_" + _selectFrame.ToString() + ".bytes", out path);
        }
        else
        {
            getFilePath("Frame/" + _level.ToString() + "_" + _selectFrame.ToString() + ".bytes", out path);
        }
        

        FileStream fs = new FileStream(path, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(fs);

        char[] data = frameData.ToCharArray();
        int count = frameData.Length;
        
        writer.Write(count);
        writer.Write(data);
        writer.Close();
        fs.Close();

    }

    /// <summary>
    /// In the editor this resolves to Assets/Resources/&lt;filename&gt;, the folder Resources.Load
    /// searches; the load paths leave out the .bytes extension.
    /// </summary>
    private void getFilePath(string filename, out string path)
    {
        path = string.Format("{0}/Resources/{1}", Application.dataPath, filename);
    }

    /// <summary>
    /// DestroyImmediate removes the obstacles at once, which also works in edit mode and keeps them
    /// out of any GetComponentsInChildren call made right after.
    /// </summary>
    public void clearAllObstacles()
    {
        Obstacle[] obstacles = GetComponentsInChildren<Obstacle>();
        for (int i = 0; i < obstacles.Length; i++)
        {
            DestroyImmediate(obstacles[i].gameObject);
        }
    }

    /// <summary>
    /// Reloads the stage settings and then the selected frame, using the current _level,
    /// _selectFrame and _isBonusStage fields.
    /// </summary>
    public void loadMapFile()
    {
        loadStageData(_level, _isBonusStage);
        loadFrameData(_level, _selectFrame, _isBonusStage);
    }

    public void loadStageData(int level, bool isBonusStage)
    {
        string mapData = string.Empty;

        this._level = level;

        char[] data;
        TextAsset asset = null;
        // The BMap folder is used when either the argument or the _isBonusStage field is true.
        if (_isBonusStage || isBonusStage)
        {
            asset = Resources.Load<TextAsset>(string.Format("BMap/{0}", _level));
        }
        else
        {
            asset = Resources.Load<TextAsset>(string.Format("Map/{0}", _level));
        }

        // A missing asset returns without changes, so the previous background, lane and thresholds
        // stay in place.
        if (asset == null)
        {
            return;
        }

        MemoryStream ms = new MemoryStream(asset.bytes);
        BinaryReader reader = new BinaryReader(ms);

        // Reads the int32 length written by saveStageData, then exactly that many characters.
        int count = reader.ReadInt32();
        data = reader.ReadChars(count);

        reader.Close();
        ms.Close();

        mapData = new string(data);

        if (!string.IsNullOrEmpty(mapData))
        {
            string[] mapDataArr = mapData.Split('|');

            // The old background and lane objects are destroyed before new ones are created, so
            // exactly one of each stays under _backgroundParents.
            removeAllBG();
            // Enum names are parsed case-insensitively; an unknown name makes Enum.Parse throw.
            bgType = (BGType)Enum.Parse(typeof(BGType), mapDataArr[0], true);
            createBG(bgType);
            laneType = (LaneType)Enum.Parse(typeof(LaneType), mapDataArr[1], true);
            createLane(laneType);

            _frameCount = int.Parse(mapDataArr[2]);
            for (int i = 0; i < 4; i++)
            {
                _score[i] = int.Parse(mapDataArr[3 + (i * 2)]);
                _reward[i] = int.Parse(mapDataArr[4 + (i * 2)]);
            }
            if (_isBonusStage || isBonusStage)
            {
                _rewardChip = int.Parse(mapDataArr[11]);
                for (int i = 0; i < 4; i++)
                {
                    // Unlike the other enum reads, reward types are parsed case-sensitively.
                    _rewardType[i] = (RewardType)Enum.Parse(typeof(RewardType), mapDataArr[12 + i]);
                }
            }

            // GameManager and Game are only touched in play mode, so editing a map in the editor
            // leaves them alone.
            if (Application.isPlaying)
            {
                GameManager.Instance.stageScore1 = _score[0];
                GameManager.Instance.stageScore2 = _score[1];
                GameManager.Instance.stageScore3 = _score[2];
                GameManager.Instance.stageScorePerfect = _score[3];
                GameManager.Instance.stageReward1 = _reward[0];
                GameManager.Instance.stageReward2 = _reward[1];
                GameManager.Instance.stageReward3 = _reward[2];
                GameManager.Instance.stageRewardPerfect = _reward[3];

                if (_isBonusStage || isBonusStage)
                {
                    GameManager.Instance.bonusRewardChip = _rewardChip;
                    GameManager.Instance.bonusRewardType1 = _rewardType[0];
                    GameManager.Instance.bonusRewardType2 = _rewardType[1];
                    GameManager.Instance.bonusRewardType3 = _rewardType[2];
                    GameManager.Instance.bonusRewardTypePerfect = _rewardType[3];
                }

                Game.Instance.defaultMaxFrame = _frameCount;
                Game.Instance.currentMaxFrame = _frameCount;
            }
        }
    }

    /// <summary>
    /// Indexes _backgroundList by the enum's numeric value, so the list order must follow BGType's
    /// declaration order; the instance is placed at the parent's origin.
    /// </summary>
    public void createBG(BGType type)
    {
        _bgType = type;
        GameObject bgGO = GameObject.Instantiate(_backgroundList[(int)type]);
        bgGO.transform.SetParent(_backgroundParents.transform);
        bgGO.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Works like createBG but for lanes, indexing _laneList by LaneType value.
    /// </summary>
    public void createLane(LaneType type)
    {
        _laneType = type;
        GameObject laneGO = GameObject.Instantiate(_laneList[(int)type]);
        laneGO.transform.SetParent(_backgroundParents.transform);
        laneGO.transform.localPosition = Vector3.zero;
    }

    public void removeAllBG()
    {
        // Walks the children from last to first, so destroying one does not shift the indices
        // still to visit.
        for (int i = _backgroundParents.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(_backgroundParents.transform.GetChild(i).gameObject);
        }
    }

    public BGType getBGType()
    {
        return this._bgType;
    }

    public LaneType getLaneType()
    {
        return this._laneType;
    }

    public void loadFrameData(int level, int frame, bool isBonusStage)
    {
        // Stores the level and frame, then clears existing obstacles even when the frame file
        // turns out to be missing, which leaves an empty layout in that case.
        _level = level;
        _selectFrame = frame;
        clearAllObstacles();

        string mapData = string.Empty;

        char[] data;
        TextAsset asset = null;
        if (_isBonusStage || isBonusStage)
        {
            asset = Resources.Load<TextAsset>(string.Format("BFrame/{0}_{1}", _level, _selectFrame));
        }
        else
        {
            asset = Resources.Load<TextAsset>(string.Format("Frame/{0}_{1}", _level, _selectFrame));
        }

        if (asset == null)
        {
            return;
        }

        MemoryStream ms = new MemoryStream(asset.bytes);
        BinaryReader reader = new BinaryReader(ms);

        int count = reader.ReadInt32();
        data = reader.ReadChars(count);

        reader.Close();
        ms.Close();

        mapData = new string(data);

        if (!string.IsNullOrEmpty(mapData))
        {
            string[] frameDataArr = mapData.Split('|');
            Obstacle.ObstacleType type;
            Obstacle.ObstacleActionType actionType;
            Vector3 position, rotation, scale, targetPosition;
            float actionTime = 1.0f;
            float stopTime = 1.0f;
            // Each obstacle takes eight consecutive tokens; for example, 16 tokens create two
            // obstacles, starting at indices 0 and 8.
            for (int i = 0; i < frameDataArr.Length; i += 8)
            {
                type = (Obstacle.ObstacleType)Enum.Parse(typeof(Obstacle.ObstacleType), frameDataArr[i], true);
                actionType = (Obstacle.ObstacleActionType)Enum.Parse(typeof(Obstacle.ObstacleActionType), frameDataArr[i + 1], true);
                position = Vector3Parsing(frameDataArr[i + 2]);
                rotation = Vector3Parsing(frameDataArr[i + 3]);
                scale = Vector3Parsing(frameDataArr[i + 4]);
                targetPosition = Vector3Parsing(frameDataArr[i + 5]);
                // The seventh field is the action duration, which is stored as the obstacle's
                // extra value.
                actionTime = float.Parse(frameDataArr[i + 6], CultureInfo.InvariantCulture);
                stopTime = float.Parse(frameDataArr[i + 7], CultureInfo.InvariantCulture);

                createObstacle(type, actionType, position, rotation, scale, targetPosition, actionTime, stopTime);
            }
        }
    }

    /// <summary>
    /// Instantiates the prefab slot for the type, parents it to this object and applies the saved
    /// values; setting localPosition after parenting places it relative to this object, and
    /// rotation and scale go to the obstacle's body transform.
    /// </summary>
    private void createObstacle(Obstacle.ObstacleType type, Obstacle.ObstacleActionType actionType, Vector3 position, Vector3 rotation, Vector3 scale, Vector3 targetPosition, float actionTime, float stopTime)
    {
        GameObject cloneGo = GameObject.Instantiate(_obstacleList[(int)type]);
        cloneGo.transform.parent = this.gameObject.transform;
        cloneGo.transform.localPosition = position;
        cloneGo.GetComponent<Obstacle>().obstacleRotation = rotation;
        cloneGo.GetComponent<Obstacle>().obstacleScale = scale;
        cloneGo.GetComponent<Obstacle>().setTargetPosition(targetPosition);
        cloneGo.GetComponent<Obstacle>().setOriginPosition(position);
        cloneGo.GetComponent<Obstacle>()._action = actionType;
        cloneGo.GetComponent<Obstacle>().setExtraValue(actionTime);
        cloneGo.GetComponent<Obstacle>().setStopTime(stopTime);
    }

    /// <summary>
    /// Spawns a fresh obstacle of _createObstacleType. Its prefab world position becomes its local
    /// position under this object, and the root rotation and world scale are copied into the body
    /// fields that saveFrameData later reads.
    /// </summary>
    public GameObject createDefaultObstacle()
    {
        GameObject cloneGo = GameObject.Instantiate(_obstacleList[(int)_createObstacleType]);
        cloneGo.transform.parent = this.gameObject.transform;
        cloneGo.transform.localPosition = cloneGo.transform.position;
        cloneGo.GetComponent<Obstacle>().obstacleRotation = cloneGo.transform.eulerAngles;
        cloneGo.GetComponent<Obstacle>().obstacleScale = cloneGo.transform.lossyScale ;

        return cloneGo;
    }

    /// <summary>
    /// Expects text like "(1.5, 0, -3)": dropping the first and last characters leaves "1.5, 0,
    /// -3", and the comma split gives three parts whose leading spaces float.Parse accepts.
    /// </summary>
    private Vector3 Vector3Parsing(string parseData)
    {
        string removeData = parseData.Substring(1, parseData.Length - 2);
        string[] splitData = removeData.Split(',');

        float x = float.Parse(splitData[0], CultureInfo.InvariantCulture);
        float y = float.Parse(splitData[1], CultureInfo.InvariantCulture);
        float z = float.Parse(splitData[2], CultureInfo.InvariantCulture);
        
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Holds the same eight fields as one obstacle record in a frame file.
    /// </summary>
    private struct ObstacleData
    {
        public Obstacle.ObstacleType _type;
        public Obstacle.ObstacleActionType _action;
        public Vector3 _position;
        public Vector3 _rotation;
        public Vector3 _scale;
        public Vector3 _targetPosition;
        public float _extraValue;
        public float _stopTime;
    }

    /// <summary>
    /// Converts the Stage CSV table into regular Map files. Row 0 is a header and blank rows are
    /// skipped. The columns are 0 level, 1 frame count, 2 background, 3 lane, then score/reward
    /// pairs from column 4, which are reordered here into the file layout.
    /// </summary>
    public void convertStage()
    {
        TextAsset asset = Resources.Load<TextAsset>("Stage");
        string[] rows = asset.text.Split('\n');

        for (int i = 1; i < rows.Length; i++)
        {
            if (string.IsNullOrEmpty(rows[i]))
            {
                continue;
            }

            string[] cells = rows[i].Split(',');
            string mapData = string.Empty;

            mapData = string.Format("{0}", cells[2]);
            mapData = string.Format("{0}|{1}", mapData, cells[3]);
            mapData = string.Format("{0}|{1}", mapData, cells[1]);
            for (int j = 0; j < 4; j++)
            {
                mapData = string.Format("{0}|{1}|{2}", mapData, cells[4 + (j * 2)], cells[5 + (j * 2)]);
            }

            string path = string.Empty;
            // Always writes to Map/ and never adds the bonus fields.
            getFilePath(string.Format("Map/{0}.bytes", cells[0]), out path);
            FileStream fs = new FileStream(path, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(fs);

            char[] data = mapData.ToCharArray();
            int count = mapData.Length;

            writer.Write(count);
            writer.Write(data);
            writer.Close();
            fs.Close();
        }
    }

    /// <summary>
    /// Converts the Obstacle CSV table into Frame files, one per row: column 0 is the level and
    /// column 1 a frame number, and from column 2 on each obstacle takes 16 cells.
    /// </summary>
    public void convertFrame()
    {
        TextAsset asset = Resources.Load<TextAsset>("Obstacle");
        string[] rows = asset.text.Split('\n');

        for (int i = 1; i < rows.Length; i++)
        {
            if (string.IsNullOrEmpty(rows[i]))
            {
                continue;
            }

            string[] cells = rows[i].Split(',');
            string mapData = string.Empty;

            // Cell groups are type, action, position x/y/z, rotation x/y/z, scale x/y/z, target
            // offset x/y/z, extra value and stop time; a group with an empty type cell is skipped.
            for (int j = 2; j < cells.Length; j += 16)
            {
                if (string.IsNullOrEmpty(cells[j]))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(mapData))
                {
                    mapData = string.Format("{0}", cells[j]);
                }
                else
                {
                    mapData = string.Format("{0}|{1}", mapData, cells[j]);
                }

                mapData = string.Format("{0}|{1}", mapData, cells[j + 1]);
                mapData = string.Format("{0}|({1}, {2}, {3})", mapData, cells[j + 2], cells[j + 3], cells[j + 4]);
                mapData = string.Format("{0}|({1}, {2}, {3})", mapData, cells[j + 5], cells[j + 6], cells[j + 7]);
                mapData = string.Format("{0}|({1}, {2}, {3})", mapData, cells[j + 8], cells[j + 9], cells[j + 10]);

                Vector3 target = Vector3.zero;
                target.x = float.Parse(cells[j + 2], CultureInfo.InvariantCulture) + float.Parse(cells[j + 11], CultureInfo.InvariantCulture);
                target.y = float.Parse(cells[j + 3], CultureInfo.InvariantCulture) + float.Parse(cells[j + 12], CultureInfo.InvariantCulture);
                // The target is the position plus the offset, shifted 60 along z; for example,
                // position z 10 and offset z 5 give a target z of 75.
                target.z = float.Parse(cells[j + 4], CultureInfo.InvariantCulture) + float.Parse(cells[j + 13], CultureInfo.InvariantCulture) + 60;
                mapData = string.Format("{0}|{1}", mapData, target.ToString());

                mapData = string.Format("{0}|{1}", mapData, cells[j + 14]);
                mapData = string.Format("{0}|{1}", mapData, cells[j + 15]);
            }

            // Rows where every group was empty produce no file.
            if (string.IsNullOrEmpty(mapData))
            {
                continue;
            }

            string path = string.Empty;
            // Frame numbers in the table start at 1 and file indices at 0, so frame 3 of level 5
            // becomes Frame/5_2.bytes.
            getFilePath(string.Format("Frame/{0}_{1}.bytes", cells[0], int.Parse(cells[1]) - 1), out path);

            FileStream fs = new FileStream(path, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(fs);

            char[] data = mapData.ToCharArray();
            int count = mapData.Length;
            
            writer.Write(count);
            writer.Write(data);
            writer.Close();
            fs.Close();
        }
    }

    /// <summary>
    /// Builds one eight-field obstacle record from a prefab chosen by a numeric index, with its
    /// position taken from the position table; unlisted indices fall back to slot 0.
    /// </summary>
    private string getObstacleData(int index, int position, int targetPosition)
    {
        int listNumber = 0;
        // Maps table indices to _obstacleList slots, for example 3 to slot 10; 6 and 8 share slot
        // 0, and 7 and 9 share slot 1.
        switch (index)
        {
            case 1:
                {
                    listNumber = 6;
                }
                break;
            case 2:
                {
                    listNumber = 7;
                }
                break;
            case 3:
                {
                    listNumber = 10;
                }
                break;
            case 4:
                {
                    listNumber = 2;
                }
                break;
            case 5:
                {
                    listNumber = 3;
                }
                break;
            case 6:
            case 8:
                {
                    listNumber = 0;
                }
                break;
            case 7:
            case 9:
                {
                    listNumber = 1;
                }
                break;
            case 10:
                {
                    listNumber = 5;
                }
                break;
            case 11:
                {
                    listNumber = 4;
                }
                break;
            case 12:
                {
                    listNumber = 18;
                }
                break;
            case 13:
                {
                    listNumber = 19;
                }
                break;
            case 14:
                {
                    listNumber = 20;
                }
                break;
            case 15:
                {
                    listNumber = 15;
                }
                break;
            case 16:
                {
                    listNumber = 16;
                }
                break;
            case 17:
                {
                    listNumber = 17;
                }
                break;
            case 18:
                {
                    listNumber = 8;
                }
                break;
            case 19:
                {
                    listNumber = 12;
                }
                break;
            case 20:
                {
                    listNumber = 11;
                }
                break;
            case 21:
                {
                    listNumber = 13;
                }
                break;
            case 22:
                {
                    listNumber = 14;
                }
                break;
            case 23:
                {
                    listNumber = 9;
                }
                break;
            default:
                {
                    listNumber = 0;
                }
                break;
        }

        Obstacle ob = _obstacleList[listNumber].GetComponent<Obstacle>();

        string mapData = string.Format("{0}", ob._type.ToString());
        mapData = string.Format("{0}|{1}", mapData, ob._action.ToString());
        mapData = string.Format("{0}|{1}", mapData, getObstaclePosition(index, position).ToString());
        mapData = string.Format("{0}|{1}", mapData, ob.transform.localEulerAngles.ToString());
        mapData = string.Format("{0}|{1}", mapData, ob.transform.localScale.ToString());
        // The target is the prefab's target world position plus the table position plus 60 along
        // z, the same shift convertFrame applies.
        mapData = string.Format("{0}|{1}", mapData, (ob.getTargetPosition() + getObstaclePosition(index, position) + new Vector3(0, 0, 60)).ToString());
        mapData = string.Format("{0}|{1}", mapData, ob.getExtraValue().ToString(CultureInfo.InvariantCulture));
        mapData = string.Format("{0}|{1}", mapData, ob.getStopTime().ToString(CultureInfo.InvariantCulture));

        return mapData;
    }

    /// <summary>
    /// Loads the position asset on every call and reads row type + 2; posIndex selects a pair of
    /// columns holding x and z, so type 1 with posIndex 2 reads row 3, columns 4 and 5.
    /// </summary>
    private Vector3 getObstaclePosition(int type, int posIndex)
    {
        Vector3 retValue = Vector3.zero;

        TextAsset asset = Resources.Load<TextAsset>("position");
        string[] rows = asset.text.Split('\n');

        string[] cells = rows[type + 2].Split(',');

        float x = 0.0f;
        float z = 0.0f;

        // Cells that fail to parse count as 0, and y always stays 0.
        if (!float.TryParse(cells[posIndex * 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
        {
            x = 0.0f;
        }
        if (!float.TryParse(cells[posIndex * 2 + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
        {
            z = 0.0f;
        }

        retValue.x = x;
        retValue.z = z;

        return retValue;
    }
}
