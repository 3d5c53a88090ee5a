/*
 * Lays out one row of stage buttons on the stage map. setIndex gives the row its number, numbers
 * each child button and places it from stored coordinates. When _isRequireReverse is set, odd rows
 * are mirrored horizontally so that rows alternate sides, and the row's guide line flips to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonIndexManager : MonoBehaviour
{
    private int _index;

    [SerializeField]
    private bool _isRequireReverse;

    [SerializeField]
    private ButtonManager[] _buttons;
    [SerializeField]
    private Vector2[] _buttonPositions;
    [SerializeField]
    private Vector2[] _guideLinePositions;
    [SerializeField]
    private RectTransform _guideLine;

    public void setIndex(int index, int maxStage)
    {
        // Row index becomes stage numbers: with 3 buttons, row 2 gets stages 7, 8 and 9 (2*3 + i +
        // 1).
        _index = index;

        int iResult;

        if(_isRequireReverse)
        {
            // Only odd rows with reversal enabled take the mirrored layout; every other case keeps
            // the stored positions.
            iResult = (_index % 2 == 0) ? 0 : 1;
        }
        else
        {
            iResult = 0;
        }

        bool isMirrored = iResult != 0;

        if(_guideLine != null)
        {
            if(isMirrored)
            {
                // Keeps the guide line's distance but picks its side, positive X for mirrored rows
                // and negative otherwise.
                _guideLine.anchoredPosition = new Vector2(Mathf.Abs(_guideLine.anchoredPosition.x), _guideLine.anchoredPosition.y);
            }
            else
            {
                _guideLine.anchoredPosition = new Vector2(-Mathf.Abs(_guideLine.anchoredPosition.x), _guideLine.anchoredPosition.y);
            }

            // Row 0 has no row before it, so its guide line is hidden.
            if(_index == 0)
            {
                _guideLine.gameObject.SetActive(false);
            }
            else
            {
                _guideLine.gameObject.SetActive(true);
            }
        }

        for (int i = 0; i < _buttons.Length; i++)
        {
            // A null slot is skipped but still counts in _buttons.Length, so the numbering leaves
            // a gap instead of shifting later buttons.
            if (_buttons[i] == null)
                continue;

            // _buttonPositions and _guideLinePositions are read at the same index and must be at
            // least as long as _buttons.
            _buttons[i].setButton(_index * _buttons.Length + i + 1, maxStage);

            if(isMirrored)
            {
                _buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(-_buttonPositions[i].x, _buttonPositions[i].y);
                _buttons[i].setGuideLine(new Vector2(-_guideLinePositions[i].x, _guideLinePositions[i].y));
            }
            else
            {
                _buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(_buttonPositions[i].x, _buttonPositions[i].y);
                _buttons[i].setGuideLine(new Vector2(_guideLinePositions[i].x, _guideLinePositions[i].y));
            }
        }
    }

    public int getButtonCount()
    {
        return _buttons.Length;
    }
}
