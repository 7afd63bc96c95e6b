/*
 * Animates one shoot point of a weapon: on each shot the barrel snaps back along this point's
 * local X and eases home, an attached Light flashes and fades, and a fire effect is taken from a
 * pool. An attached ttRotate spins only between beginShoot and endShoot. With autostart it fires
 * again whenever the recoil has finished, so it loops on its own.
 */
using UnityEngine;

using ttCore;

class ShootPointRef : MonoBehaviour{
	public GameObject barrelObj;
	public float deltaMove = -0.5f;
	public float shootAnimTime = 0.25f;
	public float lightAnimTime = 0.1f;
	public GameObject fireSFX;
	public bool autostart = true;

	EnvelopeF _animation;
	Vector3 _srcPos;
	Vector3 _destPos;
	Light _light;
	EnvelopeF _lightAnim;
	float _lightPower;
	ttRotate _rotation;


	void Start(){
		if(!Application.isPlaying) return;

		if(barrelObj != null){
			_animation = new EnvelopeF();
			_srcPos = barrelObj.transform.localPosition;
			_destPos = transform.TransformPoint(new Vector3(deltaMove, 0, 0));
			// Turns deltaMove along this point's X into an offset in the barrel parent's space, so
			// it can be added to the barrel's local position.
			_destPos = barrelObj.transform.parent.InverseTransformPoint(_destPos) - barrelObj.transform.parent.InverseTransformPoint(transform.position);
		}

		_light = GetComponent<Light>();
		if(_light != null){
			_light.enabled = false;
			_lightPower = _light.intensity;
			_lightAnim = new EnvelopeF(0);
		}

		_rotation = GetComponent<ttRotate>();
		if(_rotation != null){
			_rotation.autostart = false;
			_rotation.stop();
		}
	}

	public void beginShoot(){
		if(_rotation != null)
			_rotation.play();
	}

	public void endShoot(){
		if(_rotation != null)
			_rotation.stop();
	}
	
	public void makeShoot(){
		if(_animation != null){
			_animation.SetWithTime(0, 0);
			_animation.SetWithTime(1, shootAnimTime);
			// The barrel jumps to the recoiled position; Update then lerps it back to rest as the
			// envelope goes from 0 to 1.
			barrelObj.transform.localPosition = _srcPos + _destPos;
		}

		if(_light != null){
			_light.enabled = true;
			_light.intensity = _lightPower;
			_lightAnim.Set(_lightPower);
			_lightAnim.SetWithTime(0, lightAnimTime);
		}

		if(fireSFX != null){
			// Effects without a ParticleSystem come from sfxPool under the sfx node; particle
			// effects come from surikenPool under the bullets node and are started here.
			if(fireSFX.GetComponent<ParticleSystem>() == null){
				var sfx = GameWorld.S.sfxPool.lockObj(fireSFX);
				GameWorld.S.sfx.addChildResetPRS(sfx);

				sfx.transform.position = this.transform.position;
				sfx.alignAs(this.transform);
				sfx.SetActive(true);
			}else{
				var sfx = GameWorld.S.surikenPool.lockObj(fireSFX);
				GameWorld.S.bullets.addChildResetPRS(sfx);

				sfx.transform.position = this.transform.position;
				sfx.alignAs(this.transform);
				sfx.SetActive(true);
				sfx.GetComponent<ParticleSystem>().Play();
			}
		}

	}
	

	// Update is called once per frame
	void Update () {
		if(!Application.isPlaying) return;

		if(autostart && _animation != null && !_animation.IsFading()){
			makeShoot();
		}
		float dt = GameTime.deltaTime;

		if(_lightAnim != null && _lightAnim.IsFading()){
			_lightAnim.TimePass(dt);
			if(_lightAnim.JustFinished()){
				_light.enabled = false;
			}else{
				_light.intensity = _lightAnim.Get();
			}
		}


		if(_animation == null || !_animation.IsFading())
			return;


		_animation.TimePass(dt);

		float t = Mathf.SmoothStep(0, 1, _animation.Get());
		barrelObj.transform.localPosition = Vector3.Lerp( _srcPos + _destPos,  _srcPos, t);
	}
}
