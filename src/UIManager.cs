/*
 * Keeps the scene's screens and the stack of open popups. changeScene loads a scene (its screens
 * and popups go with it); registScreen/showScreen switch the shown screen (the first screen a scene
 * registers is shown, later ones wait hidden); showPopup finds the popup object by name, inactive
 * too, shows it on top of the open ones, which stay open beneath it, and hands it the extra value
 * (callers close their own popup first where they mean to; the third argument asks nothing more).
 * Each frame the back key (Escape) goes to the top popup, else to the shown screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
	private static UIManager _instance = null;
	public static UIManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("UIManager");
				_instance = obj.AddComponent<UIManager>();
				DontDestroyOnLoad(obj);
			}

			return _instance;
		}
	}

	private Dictionary<string, UIScreen> _screens = new Dictionary<string, UIScreen>();
	private UIScreen _currentScreen = null;
	private List<UIScreen> _popups = new List<UIScreen>();

	public void changeScene(string sceneName)
	{
		_screens.Clear();
		_currentScreen = null;
		_popups.Clear();
		SceneManager.LoadScene(sceneName);
	}

	public void registScreen(string name, UIScreen screen)
	{
		_screens[name] = screen;
		if (_currentScreen == null)
		{
			_currentScreen = screen;
		}
		else if (_currentScreen != screen)
		{
			screen.gameObject.SetActive(false);
		}
	}

	public void showScreen(string name)
	{
		UIScreen screen = _screens[name];
		if (_currentScreen != null)
		{
			_currentScreen.gameObject.SetActive(false);
		}
		_currentScreen = screen;
		screen.gameObject.SetActive(true);
	}

	public void closeScene()
	{
		if (_currentScreen != null)
		{
			_currentScreen.gameObject.SetActive(false);
		}
		_currentScreen = null;
	}

	public void showPopup(string name, int extraValue = 0, bool flag = false)
	{
		UIScreen popup = null;
		foreach (UIScreen screen in Resources.FindObjectsOfTypeAll<UIScreen>())
		{
			if (screen.gameObject.name == name)
			{
				popup = screen;
				break;
			}
		}
		if (popup == null)
		{
			Debug.LogWarning("no popup " + name);
			return;
		}

		_popups.Remove(popup);
		_popups.Add(popup);
		popup.gameObject.SetActive(true);
		popup.setExtraValue(extraValue);
	}

	public void closePopup()
	{
		UIScreen top = topPopup();
		if (top != null)
		{
			_popups.Remove(top);
			top.gameObject.SetActive(false);
		}
	}

	// the open popups, bottom first (a popup that hid itself is no longer open)
	public List<UIScreen> openPopups()
	{
		_popups.RemoveAll(p => p == null || !p.gameObject.activeSelf);
		return _popups;
	}

	private UIScreen topPopup()
	{
		List<UIScreen> open = openPopups();
		return (open.Count > 0) ? open[open.Count - 1] : null;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			UIScreen top = topPopup();
			if (top != null)
			{
				top.backkey();
			}
			else if (_currentScreen != null)
			{
				_currentScreen.backkey();
			}
		}
	}
}
