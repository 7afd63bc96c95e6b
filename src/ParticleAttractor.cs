/*
 * Each frame, pulls this object's particles toward the object tagged attractor, faster when
 * closer, and kills those at or left of its x.
 */
using UnityEngine;

public class ParticleAttractor : MonoBehaviour {
	public ParticleSystem p;
	public GameObject attractor;
	// Use this for initialization
	void Start () {
		attractor = GameObject.FindGameObjectWithTag("attractor");
		p=(ParticleSystem)GetComponent(typeof(ParticleSystem));
	}
	
	// Update is called once per frame
	void Update () {
		if(attractor!=null){
		// GetParticles reports how many slots it filled; only that many are updated and written
		// back.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[p.particleCount+1];
		int particleCount = p.GetParticles(particles);
		Vector3 direction = new Vector3(0,0,0);
		Vector3 offset = new Vector3(0,0,0);
		for(int i = 0;i<particleCount;i++)
		{
			offset= attractor.transform.position - particles[i].position;
			if(particles[i].position.x>attractor.transform.position.x)
			{
			direction = Vector3.Normalize(attractor.transform.position - particles[i].position);
			
			// Speed is 500 divided by distance, so a particle 10 units away moves at 50.
			particles[i].velocity = direction/offset.magnitude*500;
			}
			else
			{
			particles[i].remainingLifetime=0;
			}
		}
		p.SetParticles(particles, particleCount);
	}
	}
}
