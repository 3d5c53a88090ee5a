/*
 * The game's texts by id in the player's language (m_GameLanguage), read once from the strings
 * file Resources/Localization.xml: <text id="N"><en>...</en><ko>...</ko>...</text>. A text
 * missing in the language falls back to English.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class XmlLocalization : MonoBehaviour
{
	public enum Language
	{
		en, ko, ja, zhc, zht, de, it, es, fr, id, pt, vi, tr, th, ru, hi
	}

	private static XmlLocalization _instance = null;
	public static XmlLocalization Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("XmlLocalization");
				_instance = obj.AddComponent<XmlLocalization>();
				DontDestroyOnLoad(obj);
			}

			return _instance;
		}
	}

	public Language m_GameLanguage = Language.en;

	private Dictionary<int, XmlElement> _texts = null;

	public static string GetValue(int id)
	{
		return Instance.getText(id);
	}

	private string getText(int id)
	{
		if (_texts == null)
		{
			_texts = new Dictionary<int, XmlElement>();
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(Resources.Load<TextAsset>("Localization").text);
			foreach (XmlElement text in doc.GetElementsByTagName("text"))
			{
				_texts[int.Parse(text.GetAttribute("id"))] = text;
			}
		}

		XmlElement entry;
		if (!_texts.TryGetValue(id, out entry))
		{
			return string.Empty;
		}
		XmlNode value = entry[m_GameLanguage.ToString()] ?? entry[Language.en.ToString()];
		return value.InnerText;
	}
}
