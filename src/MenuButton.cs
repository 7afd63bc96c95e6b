/*
 * Turns a tk2d UI item into a button that plays its sprite animation when clicked and reports the
 * click once that animation completes, or at once if there is no animator. Toggle buttons flip
 * their state and choose between the default clip and its "_on" variant. Animation frame events
 * show or hide the child "text" renderer. If nothing subscribes to OnClick, the click is raised
 * again on the UI item, and a flag makes this button's own handler ignore it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
class MenuButton : MonoBehaviour {

	public Action<MenuButton> OnClick;

	MeshRenderer _textView;
	tk2dSpriteAnimator _animator;
	tk2dUIItem _uiItem;
	public bool toggleButton;

	string _toggleAnimON;
	string _toggleAnimOFF;
	bool _toggleIsON = true;
	bool _passingClick;
	public bool ToggleON {
		get {
			return _toggleIsON;
		}
		set {
			_toggleIsON = value;
			if(_animator != null){
				_animator.GotoAndStop(_toggleIsON ? _toggleAnimOFF : _toggleAnimON, 0, false);
			}
		}
	}

	void Start () {
		_animator = GetComponent<tk2dSpriteAnimator>();
		_uiItem = GetComponent<tk2dUIItem>();
		if (_animator != null) {
			_animator.Paused = true;
		}
		if (toggleButton && _animator != null) {
			_toggleAnimOFF = _animator.DefaultClip.name;
			// The on clip name comes from the default clip by text replacement, so "btn_off"
			// becomes "btn_on". A name without "_off" yields the same clip for both states.
			_toggleAnimON = _toggleAnimOFF.Replace("_off", "_on");
			ToggleON = _toggleIsON;
		}
		Transform txt = this.transform.Find("text");
		if (txt != null) {
			_textView = txt.gameObject.GetComponent<MeshRenderer>();
		}
		_uiItem.OnClick += delegate {
			// The click passed on by doClick is for the item's other listeners, not this button.
			if (_passingClick) {
				return;
			}
			if (toggleButton) {
				_toggleIsON = !_toggleIsON;
				if (_animator != null) {
					_animator.Play(_toggleIsON ? _toggleAnimON : _toggleAnimOFF);
				} else {
					doClick();
				}
			} else{
				if(_animator != null){
					_animator.PlayFrom(0);
				}else{
					doClick();
				}
			}
		};
		if (_animator != null) {
			// This is the point where the click reaches listeners, so they hear of a press only
			// after its animation has finished.
			_animator.AnimationCompleted += (a, c) => {
				doClick();
			};
			_animator.AnimationEventTriggered += (a, c, frame) => {
				string eventInfo = c.frames[frame].eventInfo;
				if (eventInfo == "show") {
					if (_textView != null) {
						_textView.enabled = true;
					}
				} else if (eventInfo == "hide") {
					if (_textView != null) {
						_textView.enabled = false;
					}
				}
			};
		}
	}

	public void doClick () {
		if (OnClick != null) {
			OnClick(this);
		} else {
			// The flag is held only around SimulateClick so that the delegate set up in Start
			// returns early instead of replaying the animation and looping back here.
			_passingClick = true;
			_uiItem.SimulateClick();
			_passingClick = false;
		}
	}

}
