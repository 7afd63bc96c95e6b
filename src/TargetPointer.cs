/*
 * Places an area ability on the ground: init pauses game time, takes over the current touch and
 * sizes the marker to the ability radius, drags follow that touch across the X0Z plane, and a
 * release outside any UI widget applies the ability to every Enemy in the sphere. The object then
 * goes back to its pool, whose unlock restarts time and stops the looped sound.
 */
using ttCore;
using UnityEngine;
using System;

class TargetPointer: MonoBehaviour, IPoolObject{
	Game.IAreaAbilityApplier _applier;
	GameData.AreaAbilityData _data;
	GameData.Upgrades.UpgradedData _uData;
	Action<GameData.AbilityData, GameData.Upgrades.UpgradedData> _onUsed;

	void Start(){

	}

	int mTouchID = int.MinValue;
	public void init(Game.IAreaAbilityApplier applier, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData uData, Action<GameData.AbilityData, GameData.Upgrades.UpgradedData> onUsed){
		_applier = applier;
		_data = data;
		_uData = uData;
		_onUsed = onUsed;

		ttCore.GameTime.gamePaused = true;
		SoundManager.instance.PlaySoundLooped(SoundDB.sound.getSound(_data.view));
		
		transform.localScale = new Vector3(_uData.radius*2, 1, _uData.radius*2);

		// The previous press target is released and this object becomes the pressed and dragged
		// one, so drag events for this touch arrive here; the stored touch ID filters out other
		// fingers.
		UICamera.Notify(UICamera.currentTouch.pressed, "OnPress", false);
		UICamera.currentTouch.pressed = gameObject;
		UICamera.currentTouch.dragged = gameObject;

		mTouchID = UICamera.currentTouchID;
		_updatePosition();
	}

	void _applyAtPos(){

		// Nothing happens without enough energy; the applier sees beforeApply, each enemy, then
		// afterApply, and onUsed runs last.
		if(PlayerBase.S.curEnergy >= _uData.energy){
			var colliders = Physics.OverlapSphere(transform.position, _uData.radius);

			_applier.beforeApply(this, _data, _uData);

			for(int i = 0, cnt = colliders.Length; i < cnt; i++){
				var enemy = colliders[i].GetComponent<Enemy>();
				if(enemy != null){
					_applier.applyToEnemy(this, _data, _uData, enemy);
				}
			}

			_applier.afterApply(this, _data, _uData);

			if(_onUsed != null)
				_onUsed(_data, _uData);
		}
	}

	public void onBeforeLock(){
		mTouchID = int.MinValue;
		gameObject.SetActive(true);
	}

	public void onBeforeUnlock(){
		ttCore.GameTime.gamePaused = false;
		mTouchID = int.MinValue;
		gameObject.SetActive(false);

		if(_data != null){
			SoundManager.instance.stopPlayingSound(SoundDB.sound.getSound(_data.view));
		}
	}

	void _updatePosition(){
		var pos = UICamera.currentTouch.pos;
		Vector3 hitPos;
		if(GameWorld.S.pointerToX0Z(pos,  out hitPos)){
			transform.localPosition = new Vector3(hitPos.x, 0.1f, hitPos.z);
		}
	}

	void OnDrag (Vector2 delta) {
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		_updatePosition();
	}
	
	void OnDragEnd(){
		if (!enabled || mTouchID != UICamera.currentTouchID) return;

		_updatePosition();
		mTouchID = int.MinValue;

		var hovered = UICamera.hoveredObject;
		if(hovered.GetComponent<UIWidget>() == null){
			_applyAtPos();
		}


		//use pool component to free obj
		if(!this.freePoolObject())
			Destroy(gameObject);
	}
}
