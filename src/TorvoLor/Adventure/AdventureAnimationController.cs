/*
 * Drives an actor's Animator from its state changes and fades its rendered materials in and out.
 * Awake subscribes to the actor's stateChanged event, caches the Animator and the materials under
 * the display object, and marks the controller initialized. Moving maps to the walk trigger and
 * Idle to the idle trigger. FadeIn and FadeOut only create FadingTimers; Update advances them,
 * writing each timer's progress into the alpha of every cached material, but only while the game
 * is Running, Ended or in a Sequence.
 */
using UnityEngine;
using System.Collections.Generic;

using TorvoLor.Framework;
namespace TorvoLor.Adventure
{
	public class AdventureAnimationController : MonoBehaviour, IAnimationController
	{
		public enum AvatarAnimation{idle, walk};
		
		Actor _actor;
		GameObject _displayObject;
		Animator _animator;
		/// <summary>
		/// Starts as idle, the enum's first value, so a first SetAnimation(idle) sets no trigger.
		/// </summary>
		AvatarAnimation _currentAnimation;
		FadingTimer _fadeOutTimer;
		FadingTimer _fadeInTimer;
		/// <summary>
		/// Filled from Renderer.material, which gives each renderer its own material instance, so
		/// color changes here affect only this actor.
		/// </summary>
		List<Material> _materials = new List<Material>();
		bool _isInitialized;
		
		void Awake()
		{
			// Requires an Actor on the same object, since it is dereferenced immediately to
			// subscribe.
			_actor = GetComponent<Actor>();
			_actor.stateChanged += ActorStateChangedHandler;
			_displayObject = _actor.displayObject;
			_animator = _displayObject != null ? _displayObject.GetComponentInChildren<Animator>() : null;
			
			//	Cache all materials used for the display gameobject
			if(_displayObject != null)
			{
				GatherRendererMaterials();
			}
			else
			{
				Debug.Log("Actor " + gameObject.name + " has AnimationController but no display object assigned");
			}
			
			_isInitialized = true;
		}
		
		//	Update handles fading. Animation isn't started by this
		void Update()
		{
			//	Update if the GameController is in one of the below state
			if(BaseGameController.Instance.state == GameState.Running
				|| BaseGameController.Instance.state == GameState.Ended
				|| BaseGameController.Instance.state == GameState.Sequence)
			{
				
				// Both timers can run in the same frame; the fade-in block runs second, so its
				// alpha is the one left on the materials.
				if(_fadeOutTimer != null)
				{
					_fadeOutTimer.Update();
					
					ApplyFadeOut();
					
					if(_fadeOutTimer.hasEnded)
					{
						// Ending sets alpha exactly to 0, whatever the timer's last progress value
						// was.
						SetMaterialColor(new Color(1f, 1f, 1f, 0f));
						_fadeOutTimer = null;
					}
				}

				if(_fadeInTimer != null)
				{
					_fadeInTimer.Update();
					
					ApplyFadeIn();
					
					if(_fadeInTimer.hasEnded)
					{
						SetMaterialColor(new Color(1f, 1f, 1f, 1f));
						_fadeInTimer = null;
					}
				}
			}
		}
		
		//	Called when actor enters a new state (idle, moving, stunned, etc)
		void ActorStateChangedHandler(IActor activeActor, ActorState state)
		{
			if(state == ActorState.Moving)
			{
				SetAnimation(AvatarAnimation.walk);
			}
			else if(state == ActorState.Idle)
			{
				SetAnimation(AvatarAnimation.idle);
			}
		}
		
		public void SetMaterialColor(Color color)
		{
			for(int i = 0; i < _materials.Count; i++)
			{
				_materials[i].color = color;
			}
		}
		
		public void FadeIn()
		{
			if(_fadeInTimer == null)
			{
				//	Set timer to fade from 0 to 1
				_fadeInTimer = new FadingTimer(.5f, .5f, 0.0f);
				SetMaterialColor(new Color(1f, 1f, 1f, 0f));
			}
		}

		public void FadeOut()
		{
			// The object named exactly "MainCharacter" fades through the animator's "fadeout"
			// trigger instead of the material timer; a fade-out timer already running is ignored
			// by a repeated call.
			if(gameObject.name == "MainCharacter")
			{
				_animator.SetTrigger("fadeout");
			}
			else if(_fadeOutTimer == null)
			{
				_fadeOutTimer = new FadingTimer(0.0f, .5f, .5f);
				SetMaterialColor(new Color(1f, 1f, 1f, 1f));
			}
		}

		//	Set animation controller back to default state
		public void Reset()
		{
			// Does nothing before Awake has run; afterwards it clears only the fade-out timer and
			// restores full opacity.
			if(_isInitialized)
			{
				if(_animator != null)
				{
					SetAnimation(AvatarAnimation.idle);
				}
				
				// Set even without an animator, so the next walk request is treated as a change.
				_currentAnimation = AvatarAnimation.idle;
				
				_fadeOutTimer = null;
				
				SetMaterialColor(new Color(1f, 1f, 1f, 1f));
			}
		}

		//	Setting the animation state on the animator
		void SetAnimation(AvatarAnimation anim)
		{
			if(_animator == null)
			{
				return;
			}
			
			// Repeating the current animation sets no trigger, so the animator is not retriggered
			// on every state event.
			if(_currentAnimation != anim)
			{
				switch(anim)
				{
				    case AvatarAnimation.idle:
						_animator.SetTrigger("idle");
						
						// Clears the opposite bool parameter so it cannot hold the animator in
						// walk after switching to idle, and the reverse below.
						if(_animator.GetBool("walk"))
						{
							_animator.SetBool("walk", false);
						}
						break;
						
				    case AvatarAnimation.walk:
						_animator.SetTrigger("walk");
						
						if(_animator.GetBool("idle"))
						{
							_animator.SetBool("idle", false);
						}
						break;
						
				    default:
						_animator.SetTrigger(anim.ToString());
						break;
				}	
				
				_currentAnimation = anim;
			}
		}
		
		void ApplyFadeOut()
		{
			// Progress is used directly as alpha on white, so a progress of 0.25 gives 25%
			// opacity.
			Color color = new Color(1f, 1f, 1f, _fadeOutTimer.progress);
			SetMaterialColor(color);
		}
		
		void ApplyFadeIn()
		{
			Color color = new Color(1f, 1f, 1f, _fadeInTimer.progress);
			SetMaterialColor(color);
		}
		
		//	Gather materials for later modifications
		void GatherRendererMaterials()
		{
			// Cleared first so gathering again does not duplicate materials.
			_materials.Clear();
			
			//	Get all renderers in children for the display gameobject
			Renderer[] renderers = _displayObject.GetComponentsInChildren<Renderer>();
			
			for(int i = 0; i < renderers.Length; i++)
			{
				 _materials.Add(renderers[i].material);
			}
		}
	}
}
