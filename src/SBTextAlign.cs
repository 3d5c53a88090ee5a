/*
 * Scrolls a long list of texts through three label RectTransforms by refilling the labels as the
 * content moves. Dragging moves this component's own RectTransform, and the last drag delta
 * becomes an inertia velocity once the drag ends. The refreshScroll coroutine runs every frame. It
 * applies the inertia and ends any spring-back, moves _realIndex by one when the position passes
 * thresholds around the first two labels, and refills the labels while adjusting the position. It
 * then springs back or clamps at either end.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


	[ExecuteInEditMode]
	public class SBTextAlign : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		const float SCROLL_SHIFT_OFFSET = 50;

		[SerializeField]
		private bool _isSpring = true;
		private bool _isSpringBackZero = false;
		private bool _isSpringBackMax = false;
		[SerializeField]
		private float _springValue = 50;

		private RectTransform _content = null;
		[SerializeField]
		private RectTransform _viewPort = null;

		private RectTransform _rectTransform = null;
		private RectTransform rectTransform {
			get {
				if (_rectTransform == null) {
					_rectTransform = GetComponent<RectTransform> ();
				}

				return _rectTransform;
			}
		}

		[SerializeField]
		private RectTransform[] _txtLabels = new RectTransform[3];

		[TextArea]
		[SerializeField]
		private string[] _texts;

		private bool _isDrag = false;

		private int _applyIndex = 0;
		private int _realIndex = 0;
		private int _maxIndex;

		private float _deltaValue = 0;

		void OnEnable()
		{
			_content = GetComponent<RectTransform> ();
			// This is the largest first index that still leaves three texts for the labels; 10
			// texts give 7.
			_maxIndex = _texts.Length - 3;  // _texts幅を3に固定した場合

			StartCoroutine (refreshScroll ());
		}

		void resetTextBox()
		{
			Vector2 pos = Vector2.zero;
			for (int i = 0; i < _txtLabels.Length; i++) {
				_txtLabels [i].anchoredPosition = pos;
				_txtLabels[i].GetComponent<Text> ().text = _texts [_realIndex + i];
				// Labels are stacked downward from 0, each sized to its text's preferred height,
				// so the content height set below is the sum of the three heights.
				_txtLabels[i].sizeDelta = new Vector2(0, _txtLabels[i].GetComponent<Text>().preferredHeight);
				pos.y -= _txtLabels [i].GetComponent<Text> ().preferredHeight;
			}
			_content.sizeDelta = new Vector2 (pos.x, -pos.y);
		}


		public void OnPointerDown(PointerEventData eventData)
		{
			_isDrag = true;
			_deltaValue = 0;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_isDrag = false;
		}

		public void OnDrag(PointerEventData eventData)
		{
			rectTransform.anchoredPosition = rectTransform.anchoredPosition + new Vector2(0, eventData.delta.y);
			// Only the latest frame's delta is kept, so the release speed is the speed of the
			// final drag frame.
			_deltaValue = eventData.delta.y;
		}


		IEnumerator refreshScroll()
		{
			yield return new WaitForSeconds (0.1f);
			resetTextBox ();
			yield return null;

			float scrollPosY = rectTransform.anchoredPosition.y;
			while (true) {
				scrollPosY = rectTransform.anchoredPosition.y;
				// Mouse button state also drives the drag flag, so a press stops inertia even
				// outside the pointer handlers.
				if (Input.GetMouseButtonDown (0)) {
					_isDrag = true;
					_deltaValue = 0;
				} else if (Input.GetMouseButtonUp (0)) {
					_isDrag = false;
				}

			if (!_isDrag) {
				scrollPosY += _deltaValue;
				// Inertia decays by 2% each frame: a delta of 50 becomes 49, then 48.02.
				_deltaValue *= 0.98f;
			}

				// スプリング時限界Ｙ位置になったらスプリングを解除
			if (_isSpringBackZero && scrollPosY >= 0) {
				_isSpringBackZero = false;
				_deltaValue = 0;
				scrollPosY = 0;
			}
			if (_isSpringBackMax) {
				if (scrollPosY <= rectTransform.rect.height - _viewPort.rect.height) {
					_isSpringBackMax = false;
					_deltaValue = 0;
					scrollPosY = rectTransform.rect.height - _viewPort.rect.height;
				}
			}

			// The thresholds sit 50 units past the label edges; heights of 100 and 80 give posTop
			// 50 and posBottom 230.
			float posTop = _txtLabels[0].sizeDelta.y - SCROLL_SHIFT_OFFSET;
			float posBottom = _txtLabels[0].sizeDelta.y + _txtLabels[1].sizeDelta.y + SCROLL_SHIFT_OFFSET;
			// Moving past posBottom advances one text and removes the second label's height, so
			// the index changes by at most one per frame.
			if (_realIndex < _maxIndex && scrollPosY > posBottom) {
				++_realIndex;
				scrollPosY -= _txtLabels [1].sizeDelta.y;
			} else if (_realIndex > 0 && scrollPosY < posTop) {
				--_realIndex;
				scrollPosY += _txtLabels [1].sizeDelta.y;
			}

			if (_realIndex < 0) {
				_realIndex = 0;
			} else if (_realIndex > _maxIndex) {
				_realIndex = _maxIndex;
			}


			// 数値が異なる場合に更新する。
			if (_applyIndex != _realIndex) {
				if (_applyIndex > _realIndex) {
					scrollPosY -= posBottom;
				} else {
					scrollPosY -= posTop;
				}
				resetTextBox ();
				float newTop = _txtLabels[0].sizeDelta.y;
				float newBottom = _txtLabels[0].sizeDelta.y + _txtLabels[1].sizeDelta.y;
				if (_applyIndex > _realIndex) {
					scrollPosY += newBottom;
				} else {
					scrollPosY += newTop;
				}
				_applyIndex = _realIndex;
				yield return new WaitForEndOfFrame ();
			}

			// Past either end, spring mode sets a fixed velocity of _springValue back toward the
			// edge, and the checks above stop it at the edge. Without spring the position is
			// clamped instead.
			if (scrollPosY < 0) {
				if (_isSpring) {
					_isSpringBackZero = true;
					_deltaValue = _springValue;
				} else {
					scrollPosY = 0;
				}
			}
			if (_viewPort.rect.height < rectTransform.rect.height) {
				if (scrollPosY > rectTransform.rect.height - _viewPort.rect.height) {
					if (_isSpring) {
						_isSpringBackMax = true;
						_deltaValue = -_springValue;
					} else {
						scrollPosY = rectTransform.rect.height - _viewPort.rect.height;
					}
				}
			} else {
				// When the content fits in the viewport, the position is held at 0.
				if (scrollPosY > 0)
					scrollPosY = 0;
			}


			rectTransform.anchoredPosition = new Vector2 (0, scrollPosY);

			yield return null;
			}
		}
	}
