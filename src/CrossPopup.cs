/*
 * Shows the cached cross-promotion images stored by CrossManager, one slot at a time.
 * checkPopupProcess loads the slot at the current index, skipping slots whose file is missing,
 * then advances the index and turns getCrossOn off after the last slot; OnEnable and backkey close
 * the screen when it finds nothing. OnClick reads the package at index minus one because showing
 * already advanced the index.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class CrossPopup : UIScreen
{

	[SerializeField] Image _imgButton;

	void OnEnable()
	{
		if(!checkPopupProcess())
		{
			backkey();
		}
	}

    /// <summary>
    /// Example with count 3 and index 0 where slot 0's file is missing: the index becomes 1 and the
    /// method recurses; slot 1 loads, the index becomes 2 and it returns true. Recursion ends once
    /// the index reaches the count and getCrossOn turns false.
    /// </summary>
    bool checkPopupProcess()
    {
        if(CrossManager.Instance.getCrossOn())
		{
			int cross_cnt = CrossManager.Instance.getCrossCnt();
			int cross_index = CrossManager.Instance.getCrossIndex();
			
			string cross_url = CrossManager.Instance.getCrossUrl(cross_index);

			string str_filename = cross_url.Substring(cross_url.LastIndexOf("/") + 1);

			bool bExists = false;
			string str_fullpath = null;
            str_fullpath = string.Format("{0}/{1}", Application.persistentDataPath, str_filename);
			
			if(str_filename.Length > 0 && str_filename != ".." && str_filename == Path.GetFileName(str_filename) && File.Exists(str_fullpath) )
			{
				bExists = true;
			}
			
			if(bExists)
			{
				if(!CrossManager.Instance.isCrossPush)
				{
					if(false == Utils.loadTextureFromFile(ref _imgButton, str_fullpath))
					{
						CrossManager.Instance.setCrossIndex(cross_index + 1);
						if( cross_index + 1 >= cross_cnt )
							CrossManager.Instance.setCrossOn(false);
						return false;
					}
					// After native size, the image is fitted into a 1280-unit-high area whose
					// width follows the screen aspect, keeping its proportions: on a 720x1280
					// screen a 1000x2000 image gets ratios 0.72 and 0.64 and is scaled by 0.64 to
					// 640x1280.
					_imgButton.SetNativeSize();

					if( !CrossManager.Instance.isCrossPush )
					{
						//해상도에 따른 리사이즈
						float f_widthRatio = (1280.0f / Screen.height * Screen.width) / _imgButton.rectTransform.sizeDelta.x;
						float f_heightRatio = (1280.0f / _imgButton.rectTransform.sizeDelta.y);
						

						float f_ratio = (f_widthRatio < f_heightRatio) ? f_widthRatio : f_heightRatio;

						_imgButton.rectTransform.sizeDelta = _imgButton.rectTransform.sizeDelta * f_ratio;
					}
				}
			}
			else
			{
				cross_index += 1;
				
				CrossManager.Instance.setCrossIndex(cross_index);
				if( cross_index >= cross_cnt )
				{
					CrossManager.Instance.setCrossOn(false);
				}
				
				return checkPopupProcess();
			}
			
			cross_index += 1;
			
			CrossManager.Instance.setCrossIndex(cross_index);
			
			if( cross_index >= cross_cnt )
			{
				CrossManager.Instance.setCrossOn(false);
			}

			if(CrossManager.Instance.isCrossPush)
			{
				Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "PUSH_CROSS", "SHOW", "REVIEW");
			}
			else
			{
				Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "NOTI_CROSS", "SHOW", "REVIEW");
			}
			
			return true;
		}
        return false;
    }

	/// <summary>
	/// Back shows the next slot if there is one, otherwise closes; returning true always consumes
	/// the key.
	/// </summary>
	public override bool backkey()
	{
        if(!checkPopupProcess())
            close();
	
		return true;
	}

	public void OnClick()
	{
		// The index was advanced when this image was shown, so the shown slot is one below it.
		int index = CrossManager.Instance.getCrossIndex() - 1;
		string str_package = CrossManager.Instance.getCrossPackage(index);
		Adapter.Instance.send(MESSAGE.MOREGAMES_GAME, str_package);

		
		if(CrossManager.Instance.isCrossPush)
		{
			Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "PUSH_CROSS", "SELECT", "REVIEW");
		}
		else
		{
			Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "NOTI_CROSS", "SELECT", "REVIEW");
		}

        if(!checkPopupProcess())    // 크로스 팝업이 뜰 차례가 아니면 닫습니다.
			backkey();
    }

}
