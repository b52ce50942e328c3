/*
 * Fades every child SpriteRenderer in and out through four states: Hidden, IsShowing, Shown and
 * IsHiding. fadeTime runs between 0 and fadeDuration, and its ratio is written as sprite alpha
 * each frame while a fade is active. Renderers are disabled once Hidden is reached.
 */
using UnityEngine;
using TorvoLor.Framework;

namespace TorvoLor.Adventure
{
	public class FadeInFadeOutSprites : MonoBehaviour {

		[SerializeField]
		ShowAndHideState state;
		/// <summary>
		/// For example, 0.25 of a 0.5 duration gives an amplitude of 0.5.
		/// </summary>
		float fadeTime;
		SpriteRenderer[] spriteList;

		public float fadeDuration = 0.5f;

		public bool isShowing
		{
			get
			{
				return (state == ShowAndHideState.Shown || state == ShowAndHideState.IsShowing);
			}
		}
		
		public bool isVisible
		{
			get
			{
				return (state != ShowAndHideState.Hidden);
			}
		}
		
		public float amplitude
		{
			get
			{
				if(state == ShowAndHideState.Shown)
				{
					return 1.0f;
				}
				
				if(state == ShowAndHideState.Hidden)
				{
					return 0.0f;
				}
				
				return fadeTime / fadeDuration;
			}
		}

		void Awake()
		{
			spriteList = GetComponentsInChildren<SpriteRenderer>();
			
			// Starts at full amplitude, so a serialized state of IsShowing or IsHiding begins its
			// fade from fully visible.
			fadeTime = fadeDuration;
			
			if(state == ShowAndHideState.Hidden)
			{
				EnableComponents(false);
				fadeTime = 0.0f;
			}
		}
		
		//
		//	Update - called once per frame
		//	All important updates will be done here
		//
		void Update()
		{
			if(state == ShowAndHideState.IsHiding)// Hide sequence all visible components
			{
				fadeTime -= Time.deltaTime;
					
				// The time is clamped to 0 so the amplitude never goes negative; the renderers are
				// switched off only at this point.
				if(fadeTime <= 0.0f)
				{
					fadeTime = 0.0f;
					state = ShowAndHideState.Hidden;
					ApplyAmplitude(0.0f);
					
					EnableComponents(false);
				}
				else
				{
					ApplyAmplitude(amplitude);
				}
			}
			else if(state == ShowAndHideState.IsShowing)// Show sequence all visible components
			{
				fadeTime += Time.deltaTime;
				
				if(fadeTime >= fadeDuration)
				{
					fadeTime = fadeDuration;
					state = ShowAndHideState.Shown;
					ApplyAmplitude(1.0f);
				}
				else
				{
					ApplyAmplitude(amplitude);
				}
			}
		}
		
		public void Show()
		{
			if(state == ShowAndHideState.Hidden)
			{
				fadeTime = 0.0f;// amplitude begins with 0
				state = ShowAndHideState.IsShowing;
				EnableComponents(true);
			}
			else if(state == ShowAndHideState.IsHiding)
			{
				// Reversing mid-fade keeps fadeTime, so the alpha continues from where it was:
				// hiding at 0.2 of 0.5 resumes showing from alpha 0.4.
				state = ShowAndHideState.IsShowing;
			}
		}
		
		public void Hide()
		{
			if(state == ShowAndHideState.Shown)
			{
				fadeTime = fadeDuration;
				state = ShowAndHideState.IsHiding;
			}
			else if(state == ShowAndHideState.IsShowing)
			{
				state = ShowAndHideState.IsHiding;
			}
		}

		public void Toggle()
		{
			// Shown or IsShowing hides, while Hidden or IsHiding shows.
			if(isShowing)
			{
				Hide();
			}
			else
			{
				Show();
			}
		}
		
		//	Toggles the Component.enable value
		protected void EnableComponents(bool show)
		{
			for(int i = 0; i < spriteList.Length; i++)
			{
				spriteList[i].enabled = show;
			}
		}
		
		protected void ApplyAmplitude(float amplitude)
		{
			for(int i = 0; i < spriteList.Length; i++)
			{
				Color color = spriteList[i].color;
				// Only alpha changes, so each sprite keeps its own RGB tint.
				color.a = amplitude;
				spriteList[i].color = color;
			}
		}
	}
}
