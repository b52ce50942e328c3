/*
 * Draws the dialogue box for sequence playback: a speaker portrait with name, the text with
 * optional shadow and background, and a multiple-choice widget. Every Show call updates the
 * portrait and text and records the last speaker and choices. This lets Exit hide a pending choice
 * and Enter bring it back. SetActiveSpeaker supplies who speaks when a line uses the customSpeaker
 * placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure {
	public class SequenceDisplay : MonoBehaviour {

		//BOX
		[SerializeField]
		Image _contentBackground;
		
		[SerializeField]
		Image _portraitBackground;
		[SerializeField]
		Image _portraitImage;
		
		[SerializeField]
		Text _portraitText;
		
		[SerializeField]
		Text _contentText;
		
		[SerializeField]
		Text _contentShadowText;
		
		//MULTI
		
		[SerializeField]
		UIMultipleChoice _multipleChoice;
		
		/// <summary>
		/// Tracks whether the choice widget is open, so the widget's Exit is called only when there
		/// is something to close.
		/// </summary>
		bool _multipleChoiceActive;
		
		
		public UIMultipleChoice multipleChoice {
			get {
				return _multipleChoice;
			}
		}
		
		Speaker _lastSpeaker;
		/// <summary>
		/// Non-null only while a choice is the latest thing shown; text and empty displays clear
		/// it.
		/// </summary>
		List<StoryChoice> _lastChoices;
		
		/// <summary>
		/// Placeholder speaker compared by reference in ShowText; lines from it are shown as
		/// _activeSpeaker when one is set.
		/// </summary>
		public Speaker customSpeaker;
		Speaker _activeSpeaker;
		
		public void Enter () {
			// The widget is hidden first, then reopened only when the last display was a choice;
			// after text or an empty display it stays hidden.
			_multipleChoice.gameObject.SetActive(false);
			if(_lastChoices!=null)
			{
				ShowMultipleChoice(_lastSpeaker, _lastChoices);
			}
		}
		
		public void Exit () {
			// Only the widget is closed; _lastChoices is kept, so the next Enter restores the same
			// choice.
			if(_multipleChoiceActive)
			{
				DisableMultipleChoice();
			}
		}

		public void SetActiveSpeaker (Speaker speaker) {
			_activeSpeaker = speaker;
		}
		
		public void ShowText (Speaker speaker, string content) {
			// If customSpeaker is left unassigned, a line with no speaker also matches here and is
			// shown with the active speaker.
			if(speaker == customSpeaker && _activeSpeaker != null)
			{
				speaker = _activeSpeaker; // use custom if we have
			}
			ShowPortrait(speaker);
			ShowTextContent(content);
			
			if (_multipleChoiceActive)
			{
				DisableMultipleChoice();
			}
			
			_lastSpeaker = speaker;
			_lastChoices = null;
		}
		
		public void ShowMultipleChoice (Speaker speaker, List<StoryChoice> choices) {
			_multipleChoiceActive = true;
			_multipleChoice.gameObject.SetActive(true);
			
			ShowPortrait(speaker);
			// Choices are shown with an empty text line, which hides the text, its shadow and its
			// background.
			ShowTextContent(string.Empty);
			
			_multipleChoice.SetChoices(choices);
			_multipleChoice.Enter();
			
			_lastSpeaker = speaker;
			_lastChoices = choices;
		}
		
		public void ShowEmpty () {
			ShowPortrait(null);
			ShowTextContent(string.Empty);
			if (_multipleChoiceActive)
			{
				DisableMultipleChoice();
			}
			_lastSpeaker = null;
			_lastChoices = null;
		}
		
		/// <summary>
		/// Calls the widget's Exit before hiding its GameObject, and clears the flag so a later
		/// hide does not exit it again.
		/// </summary>
		void DisableMultipleChoice () {
			_multipleChoice.Exit();
			_multipleChoiceActive = false;
			_multipleChoice.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Null or empty content hides the text, its shadow and background instead of showing a
		/// blank box; the background shows only while SequencePlayer.drawBackground is set.
		/// </summary>
		void ShowTextContent (string content) {
			if(!string.IsNullOrEmpty(content))
			{
				_contentText.text = content;
				_contentText.enabled = true;
				if(_contentShadowText != null)
				{
					_contentShadowText.text = content;
					_contentShadowText.enabled = true;
				}
				if(_contentBackground != null)
				{
					_contentBackground.enabled = SequencePlayer.drawBackground;
				}
			}
			else
			{
				_contentText.enabled = false;
				if(_contentShadowText != null)
				{
					_contentShadowText.enabled = false;
				}
				if(_contentBackground != null)
				{
					_contentBackground.enabled = false;
				}
			}
		}
		
		/// <summary>
		/// _portraitImage and _portraitText must be assigned; the portrait background is optional
		/// and is tested through Unity's object truth check.
		/// </summary>
		void ShowPortrait (Speaker speaker) {
			if(speaker != null)
			{
				_portraitImage.enabled = true;
				_portraitText.enabled = true;
				
				if(_portraitBackground)
				{
					_portraitBackground.enabled = true;
				}
				_portraitImage.sprite = speaker.image;
				_portraitText.text = speaker.displayName;
			}
			else
			{
				_portraitImage.enabled = false;
				_portraitText.enabled = false;
				if(_portraitBackground)
				{
					_portraitBackground.enabled = false;
				}
			}
		}
	}
}
