/*
 * StageScene: the stage map (UIStageSelect) with its scroll list of reused rows, each a row of three
 * stage buttons that alternate sides, the star total, and the shop and setting popups.
 */
using UnityEngine;
using UnityEngine.UI;

public static class StageSceneBuilder
{
	public const int ROWS = 6;
	public const int PER_ROW = 3;

	public static void Build()
	{
		GameObject root = Make.Go("StageScene");
		UIStageSelect ui = Make.Child<UIStageSelect>("StageSelectUI", root.transform);
		ui._rowCount = PER_ROW;
		ScrollController scroll = Make.Child<ScrollController>("Scroll", ui.transform);
		Host.Set(ui, "_scroll", scroll);

		// _spriteOpen[grade]: the open stage's sprite for each clear grade.
		Sprite[] grades = new Sprite[5];
		for (int g = 0; g < grades.Length; g++)
		{
			grades[g] = Sprite.Create(null, new Rect(0, 0, 100, 100), Vector2.zero);
			grades[g].name = "Grade" + g;
		}

		ButtonIndexManager[] rows = new ButtonIndexManager[ROWS];
		for (int r = 0; r < ROWS; r++)
		{
			rows[r] = Make.Child<ButtonIndexManager>("Row" + r, Host.Get<RectTransform>(scroll, "_content"));
			ButtonManager[] buttons = new ButtonManager[PER_ROW];
			Vector2[] positions = new Vector2[PER_ROW];
			Vector2[] guides = new Vector2[PER_ROW];
			for (int i = 0; i < PER_ROW; i++)
			{
				GameObject go = Make.Go("Button" + i, rows[r].transform);
				Button button = Make.Add<Button>(go);
				buttons[i] = Make.Add<ButtonManager>(go);
				button.onClick.AddListener(buttons[i].startGame);
				Host.Set(buttons[i], "_spriteOpen", grades);
				positions[i] = new Vector2(-250 + 200 * i, 40 * i);
				guides[i] = new Vector2(-350 + 200 * i, 40 * i - 20);
			}
			Host.Get<RectTransform>(rows[r], "_guideLine").anchoredPosition = new Vector2(-300, 150);
			Host.Set(rows[r], "_isRequireReverse", true);
			Host.Set(rows[r], "_buttons", buttons);
			Host.Set(rows[r], "_buttonPositions", positions);
			Host.Set(rows[r], "_guideLinePositions", guides);
		}
		Host.Set(scroll, "_rows", rows);

		Popups.Common(root.transform);
	}
}
