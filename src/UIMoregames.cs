/*
 * Builds the cross-promotion grid each time the screen is enabled. It fetches twelve icon entries
 * and the shared artwork file names from MoreManager, then loads each texture from file into the
 * serialized Images, resizes it and positions it. Layout constants come in pairs indexed by
 * MoreManager's screen mode, portrait at 0 and landscape at 1, which gives a 2 by 6 or a 4 by 3
 * grid. Every image is sized from its native pixel size times one scale factor taken from the
 * background, so the whole page keeps the background's proportions. Icons for games already
 * installed are faded and get a "got it" overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMoregames : UIScreen
{
    [SerializeField]
    private Image _imgBg;

    [SerializeField]
    private Image _imgClose;
    [SerializeField]
    private Image _imgMore;
    [SerializeField]
    private Image _imgStart;
    
    [SerializeField]
    private MoreButton[] _moreBtns;

    void Awake ()
    {
        UIManager.Instance.registScreen("MoreSceneUI", this);
    }

    void OnEnable ()
    {
        // 크로스 프로모션 데이터 불러오기 차단
        CrossManager.Instance.setCrossCDNEnable(false);

        // Fixed at 12 entries, which matches both grid shapes (2×6 and 4×3); _moreBtns must also
        // hold at least 12 buttons.
        MoreManager.IconInfo[] iconInfo = new MoreManager.IconInfo[MoreManager.ICON_COUNT];
        MoreManager.MoreEtcImgInfo etcInfo = new MoreManager.MoreEtcImgInfo();

        Vector2 screenSize = new Vector2(Screen.width, Screen.height);

        // Every array below is indexed by idx. X terms multiply screen width, most Y terms
        // multiply screen height, and fStartX and fStartY stay at zero.
        float[] fMarginPercent = {0.03f, 0.047f};
        float[] fMoreStartBtnMarginPercent = {0.03f, 0.047f};
        float[] fStartYPercent = {0.25f, 0.164f};
        float[] fMoreStartYPercent = {0.027f, 0.02f};
        float[] fStartY = {0, 0};
        float[] fStartX = {0, 0};
        float[] fPosXPercent = {0.159f, 0.328f};
        float[] fPosYPercent = {0.285f, 0.179f};

        float[] fIconXPercent = {0.14f, 0.25f};
        float[] fIconYPercent = {0.25f, 0.14f};

        int[] iRowCount = {2, 4}; // 세로 개수
        int[] iColumnCount = {6, 3};    // 가로 개수

        int idx = (int)(MoreManager.Instance.m_cScreen);    // 세로모드(0), 가로모드(1)

        MoreManager.Instance.getIconlist(ref iconInfo, ref etcInfo);

        Utils.loadTextureFromFile(ref _imgBg, etcInfo.strBackgroundfile);
        // Taking the smaller ratio fits the background inside the screen on both axes. For
        // example, a 1080×2160 screen over a 720×1280 background gives 1.5 and 1.6875, so fScale
        // is 1.5.
        float fScaleWidth = screenSize.x / _imgBg.mainTexture.width;
        float fScaleHeight = screenSize.y / _imgBg.mainTexture.height;
        float fScale = fScaleWidth < fScaleHeight ? fScaleWidth : fScaleHeight;

        Vector2 vSize = Vector2.zero;

        int iIndex = 0;
        for (int i = 0; i < iRowCount[idx]; i++)
        {
            for (int j = 0; j < iColumnCount[idx]; j++)
            {
                // The left position is the margin plus j column steps plus half an icon width. In
                // portrait on a 1080-wide screen, j=0 gives 32.4 + 0 + 75.6 = 108, and each later
                // column adds 171.72.
                float fLeft = screenSize.x * fMarginPercent[idx] + screenSize.x * fStartX[idx] +  screenSize.x * fPosXPercent[idx] * j + screenSize.x * fIconXPercent[idx] * 0.5f;
                float fTop = screenSize.y * fStartYPercent[idx] + screenSize.y * fStartY[idx] +  screenSize.y * fPosYPercent[idx] * i + screenSize.x * fIconYPercent[idx] * 0.5f;

                Utils.loadTextureFromFile(ref _moreBtns[iIndex]._imgShadow, etcInfo.strBtnbackfile);
                _moreBtns[iIndex]._imgShadow.SetNativeSize();
                vSize = _moreBtns[iIndex]._imgShadow.rectTransform.sizeDelta;
                // Every scaled size here and below has 0.5 subtracted from both width and height
                // after multiplying by fScale.
                _moreBtns[iIndex]._imgShadow.rectTransform.sizeDelta = new Vector2(vSize.x * fScale - 0.5f, vSize.y * fScale - 0.5f);
                _moreBtns[iIndex]._imgShadow.rectTransform.anchoredPosition = new Vector2(fLeft, fTop);

                // Buttons are filled in row order through iIndex, but icons are read at i +
                // j*iRowCount, which is column-major. In portrait, button 1 (i=0, j=1) takes icon 2
                // and button 6 (i=1, j=0) takes icon 1.
                _moreBtns[iIndex].packageInfo = iconInfo[i + j * iRowCount[idx]].strPackage;

                Utils.loadTextureFromFile(ref _moreBtns[iIndex]._imgIcon, iconInfo[i + j * iRowCount[idx]].strImgfile);
                _moreBtns[iIndex]._imgIcon.SetNativeSize();
                vSize = _moreBtns[iIndex]._imgIcon.rectTransform.sizeDelta;
                _moreBtns[iIndex]._imgIcon.rectTransform.sizeDelta = new Vector2(vSize.x * fScale - 0.5f, vSize.y * fScale - 0.5f);

                // An installed game is drawn at about 29% alpha with the overlay shown; otherwise
                // the icon is full white and the overlay is disabled. Both branches set state
                // because the same buttons are refilled on every enable.
                if(iconInfo[i + j * iRowCount[idx]].nExist == MoreManager.MOBI_EXIST._exist)
                {
                    _moreBtns[iIndex]._imgIcon.color = new Color(1.0f, 1.0f, 1.0f, 0.2941f);
                }
                else
                {
                    _moreBtns[iIndex]._imgIcon.color = Color.white;
                }

                if(iconInfo[i + j * iRowCount[idx]].nExist == MoreManager.MOBI_EXIST._exist)
                {
                    _moreBtns[iIndex]._imgGotIt.enabled = true;

                    Utils.loadTextureFromFile(ref _moreBtns[iIndex]._imgGotIt, etcInfo.strGotitfile);
                    _moreBtns[iIndex]._imgGotIt.SetNativeSize();
                    vSize = _moreBtns[iIndex]._imgGotIt.rectTransform.sizeDelta;
                    _moreBtns[iIndex]._imgGotIt.rectTransform.sizeDelta = new Vector2(vSize.x * fScale - 0.5f, vSize.y * fScale - 0.5f);
                }
                else
                {
                    _moreBtns[iIndex]._imgGotIt.enabled = false;
                }

                iIndex++;
            }
        }

        Utils.loadTextureFromFile(ref _imgClose, etcInfo.strXbtnfile);
        _imgClose.SetNativeSize();
        vSize = _imgClose.rectTransform.sizeDelta;
        _imgClose.rectTransform.sizeDelta = new Vector2(vSize.x * fScale - 0.5f, vSize.y * fScale - 0.5f);

        Utils.loadTextureFromFile(ref _imgMore, etcInfo.strMorebtnfile);
        _imgMore.SetNativeSize();
        vSize = _imgMore.rectTransform.sizeDelta;
        _imgMore.rectTransform.sizeDelta = new Vector2(vSize.x * fScale - 0.5f, vSize.y * fScale - 0.5f);

        // The more button sits at the left margin at the low Y percentage.
        Vector2 imgMorePos = new Vector2(screenSize.x * fMarginPercent[idx], screenSize.y * fMoreStartYPercent[idx]);
        _imgMore.rectTransform.anchoredPosition = imgMorePos;

        Utils.loadTextureFromFile(ref _imgStart, etcInfo.strStartbtnfile);
        _imgStart.SetNativeSize();
        vSize = _imgStart.rectTransform.sizeDelta;
        _imgStart.rectTransform.sizeDelta = new Vector2(vSize.x * fScale - 0.5f, vSize.y * fScale - 0.5f);

        // The start button mirrors it at the right margin, shifted by half its own scaled width
        // and height.
        Vector2 imgStartPos = new Vector2(screenSize.x - (screenSize.x * fMoreStartBtnMarginPercent[idx]) - (_imgStart.rectTransform.sizeDelta.x * 0.5f), screenSize.y * fMoreStartYPercent[idx] + _imgStart.rectTransform.sizeDelta.y * 0.5f);
        _imgStart.rectTransform.anchoredPosition = imgStartPos;
    }

    public override bool backkey()
    {
        // The back key leaves for MainScene rather than switching screens.
        UIManager.Instance.changeScene("MainScene");
        return true;
    }
}
