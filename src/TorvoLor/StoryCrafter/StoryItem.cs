using System;
using System.Globalization;
using TorvoLor.Core;

namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// One node of a sequence. Which fields count depends on the type: Text has content and a
	/// speaker asset, Multi and Random their connections, Check/Set a key, content and condition,
	/// Counter a value, Custom an action class name.
	/// </summary>
	[Serializable]
	public class StoryItem {
		public enum StoryItemType { Start, Text, Multi, Random, Check, Set, Counter, Custom }

		public enum CheckConditionType {
			AlwaysTrue,
			AlwaysFalse,
			IsTrue,
			IsFalse,
			GreaterThanNumber,
			GreaterThanOrEqualToNumber,
			EqualToNumber,
			DoesNotEqualToNumber,
			LesserThanNumber,
			LesserOrEqualThanNumber,
			EqualToString,
			NotEqualToString,
			ContainsString,
			DoesNotContainString,
			CurrentLevel
		}

		public enum SetConditionType { SetTrue, SetFalse, SetNumber, IncrementNumber, DecrementNumber, AddNumber, SubtractNumber, SetString }

		public int id;
		public StoryItemType type;
		/// <summary>
		/// The id of the following item; -1 ends the chain.
		/// </summary>
		public int next = -1;
		/// <summary>
		/// Multi and Random: one per choice. True/false items: [0] on true, [1] on false.
		/// </summary>
		public int[] connections = new int[0];
		public string key = string.Empty;
		public string content = string.Empty;
		/// <summary>
		/// When set, ReloadContent takes content from the text table under this key.
		/// </summary>
		public string contentKey = string.Empty;
		public int value;
		public bool toggle;
		public UnityEngine.Object asset;
		public CheckConditionType checkConditionType;
		public SetConditionType setConditionType;
		/// <summary>
		/// The class name of a Custom item's action, full ("TorvoLor.Adventure.WaitAction") or simple.
		/// </summary>
		public string actionName;

		[NonSerialized]
		private string _handlerName;
		[NonSerialized]
		private object _actionHandler;

		/// <summary>
		/// 0 when the content is not a number.
		/// </summary>
		public float contentAsFloat {
			get {
				float result;
				if (!float.TryParse(content, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) {
					return 0f;
				}
				return result;
			}
		}

		/// <summary>
		/// An instance of the action class named by actionName, made once; null when no class of
		/// the game of that name is a story action.
		/// </summary>
		public object actionHandler {
			get {
				if (_handlerName != actionName) {
					_handlerName = actionName;
					_actionHandler = CreateHandler(actionName);
				}
				return _actionHandler;
			}
		}

		/// <summary>
		/// The player stops at this item and hands it to its listener, which continues the story:
		/// texts, choice menus and timed actions.
		/// </summary>
		public bool hasExternalEvent {
			get {
				return type == StoryItemType.Text
					|| type == StoryItemType.Multi
					|| (type == StoryItemType.Custom && actionHandler is IStoryCrafterTimedAction);
			}
		}

		/// <summary>
		/// Running this item has an effect, so it is collected on the way to a choice and run when
		/// the choice is picked.
		/// </summary>
		public bool mustBeExecuted {
			get {
				switch (type) {
					case StoryItemType.Set:
					case StoryItemType.Counter:
						return true;
					case StoryItemType.Check:
						return toggle;
					case StoryItemType.Custom:
						return actionHandler is IStoryCrafterInstantAction || (toggle && actionHandler is IStoryCrafterCheck);
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// The item branches on its check: connections[0] when it passes, [1] when not.
		/// </summary>
		public bool hasTrueAndFalseDirection {
			get {
				return type == StoryItemType.Check
					|| type == StoryItemType.Counter
					|| (type == StoryItemType.Custom && actionHandler is IStoryCrafterCheck);
			}
		}

		/// <summary>
		/// Takes the content again from the text table, in the current language.
		/// </summary>
		public void ReloadContent() {
			if (!string.IsNullOrEmpty(contentKey)) {
				content = TextManager.Text(contentKey);
			}
		}

		private static object CreateHandler(string typeName) {
			foreach (Type candidate in typeof(StoryItem).Assembly.GetTypes()) {
				if ((candidate.FullName == typeName || candidate.Name == typeName) && IsAction(candidate)) {
					return Activator.CreateInstance(candidate);
				}
			}
			return null;
		}

		private static bool IsAction(Type candidate) {
			return !candidate.IsAbstract && typeof(IStoryCrafterAction).IsAssignableFrom(candidate);
		}
	}
}
