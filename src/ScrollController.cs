/*
 * The stage map's scroll list. setScroll sizes the content for every row of stages and hands a
 * few reused rows (ButtonIndexManager) the row numbers in view, opening on the next stage to play.
 * When the content is scrolled, the rows move down the list and are renumbered.
 */
using UnityEngine;

public class ScrollController : MonoBehaviour
{
    [SerializeField]
    private RectTransform _content;
    [SerializeField]
    private ButtonIndexManager[] _rows;
    [SerializeField]
    private float _rowHeight = 300;

    private int _maxStage;
    private int _totalRow;
    private int _firstRow = -1;

    // rowCount is the number of stages in a row.
    public void setScroll(int maxStage, int rowCount)
    {
        _maxStage = maxStage;
        _totalRow = (maxStage + rowCount - 1) / rowCount;
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, _totalRow * _rowHeight);

        // The row of the next stage to play sits in the middle of the reused rows.
        int nextRow = Mathf.Min(PlayerInfo.Instance.clearLevel, maxStage - 1) / rowCount;
        _content.anchoredPosition = new Vector2(_content.anchoredPosition.x, getFirstRow(nextRow - _rows.Length / 2) * _rowHeight);
        _firstRow = -1;
        setRows();
    }

    void Update()
    {
        if (_totalRow > 0)
        {
            setRows();
        }
    }

    // Row i lies at -i * _rowHeight in the content; the content's y is how far it is scrolled.
    private void setRows()
    {
        int first = getFirstRow(Mathf.FloorToInt(_content.anchoredPosition.y / _rowHeight));
        if (first == _firstRow)
        {
            return;
        }

        _firstRow = first;
        for (int i = 0; i < _rows.Length; i++)
        {
            _rows[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(first + i) * _rowHeight);
            _rows[i].setIndex(first + i, _maxStage);
        }
    }

    private int getFirstRow(int row)
    {
        return Mathf.Max(0, Mathf.Min(row, _totalRow - _rows.Length));
    }
}
