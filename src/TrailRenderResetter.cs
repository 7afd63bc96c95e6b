using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailRenderResetter : MonoBehaviour
{
	private TrailRenderer tr;

	void Awake(){
		tr = GetComponent<TrailRenderer>();
	}

	void OnEnable()
	{
		//clear the trail when the gameObject is enbabled
		if(tr){
			// Clearing on enable stops the trail from drawing a streak from where the object was
			// when it was last disabled.
			tr.Clear();
		}
	}
}
