using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TorvoLor.Adventure;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Framework
{
	/// <summary>
	/// Shows a story's choices, one text entry each; clicking an entry continues the story with its
	/// choice. Each entry needs an EventTrigger; entries beyond the choices are hidden.
	/// </summary>
	public class UIMultipleChoice : MonoBehaviour
	{
		public List<Text> entries = new List<Text>();

		List<StoryChoice> _choices = new List<StoryChoice>();
		bool _isListening;
		bool _isActive;

		public void SetChoices(List<StoryChoice> choices)
		{
			_choices = choices;

			for(int i = 0; i < entries.Count; i++)
			{
				bool isShown = i < choices.Count;
				entries[i].gameObject.SetActive(isShown);
				if(isShown)
				{
					entries[i].text = AdventureGame.Instance.storyPlayer.GetContentFromItem(choices[i].storyItem);
				}
			}
		}

		/// <summary>
		/// Clicks on the entries count from now until Exit.
		/// </summary>
		public void Enter()
		{
			if(!_isListening)
			{
				for(int i = 0; i < entries.Count; i++)
				{
					AddClickListener(entries[i].GetComponent<EventTrigger>(), i);
				}
				_isListening = true;
			}

			_isActive = true;
		}

		public void Exit()
		{
			_isActive = false;
		}

		void AddClickListener(EventTrigger trigger, int index)
		{
			EventTrigger.Entry click = new EventTrigger.Entry();
			click.eventID = EventTriggerType.PointerClick;
			click.callback = new EventTrigger.TriggerEvent();
			click.callback.AddListener(data => Choose(index));
			trigger.delegates.Add(click);
		}

		void Choose(int index)
		{
			if(_isActive && index < _choices.Count)
			{
				// One choice a time: the story shows the next choices through SetChoices and Enter.
				_isActive = false;
				AdventureGame.Instance.storyPlayer.Continue(_choices[index]);
			}
		}
	}
}
