/*
 * Pooled target object with one or more visual variants. Boot resets the hit and finished flags,
 * stores delay, type and size, and randomly activates one variant child, keeping its ClusterDot
 * components in sprites. It then starts a fresh StateMachine in ClusterBootState, which Update
 * ticks each frame once Boot has run. Hit disables the collider, sets both flags, plays an
 * explosion sound and returns size.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Cluster : MonoBehaviour
{
	StateMachine statemachine;
	
	public bool isFinished = false;
	public bool isHit = true;
	
	public float delay;
	public int size;
	public ClusterSpawnPoint.ClusterType type;
	public bool isInitialized = false;
	
	Transform[] children;
	
	public ClusterDot[] sprites;
	
	void Awake()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform)
			list.Add(child);
		
		// The child list is cached once, so UpdateDraw can switch variants on and off on every
		// later Boot.
		children = list.ToArray();
	}

	public void Boot(float pDelay, ClusterSpawnPoint.ClusterType cType, int pSize, int pDepth)
	{	
		// init
		isFinished = false;
		isHit = false;
		isInitialized = false;
		
		// vars
		delay = pDelay;
		type = cType;
		size = pSize;
		
		// Scale is reset to one because a pooled instance may have been left scaled from an
		// earlier use.
		this.transform.localScale = Vector3.one;

		UpdateDraw();
		
		statemachine = new StateMachine();
		statemachine.ChangeState(new ClusterBootState(this));
	}

	public void Update()
	{
		if (statemachine != null)
			statemachine.Update();
	}
	
	public int Hit()
	{
		// With the collider off, the same cluster cannot register a second hit.
		this.GetComponent<Collider2D>().enabled = false;
		isHit = true;
		isFinished = true;

		SoundEffectPlayer.Instance.PlayWithCooldownRandomSource(0.03f, PrefabAudioManager.Instance.explosion, SoundEffectChannels.Explosion, 1f);
		return size;
	}
	
	void UpdateDraw()
	{
		// The integer Random.Range excludes its upper bound, so with 3 children rand is 1, 2 or 3.
		int rand = UnityEngine.Random.Range(1, this.transform.childCount+1);
		foreach (Transform child in children)
		{
			string childName = child.name;
			// Child names must end in a space and a number: "Dots 2" gives " 2", which int.Parse
			// reads as 2. A name without a space makes Substring(-1) throw.
			int variant = int.Parse(childName.Substring(childName.LastIndexOf(" ")));
			
			if (variant == rand)
			{
				child.gameObject.SetActive(true);
				
				// sprites holds only the dots of the variant that is currently shown.
				sprites = child.gameObject.GetComponentsInChildren<ClusterDot>();
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}
}
