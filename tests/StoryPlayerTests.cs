/*
 * Builds small story sequences in code and plays them through a StoryPlayer, recording each player
 * event. The handler set up in the constructor records the item's content, or the event type's
 * name when the event comes with no item. Each test builds items with Item, Text and Branch and
 * wraps them with Seq. It then steps through with Continue, or calls PlayThrough, which continues
 * until play stops and joins the events for comparison with Shown. The constructor calls
 * Engine.Reset before creating each test's player.
 */
using System;
using System.Collections.Generic;
using TorvoLor.StoryCrafter;
using UnityEngine;
using Xunit;
using Kind = TorvoLor.StoryCrafter.StoryItem.StoryItemType;
using Check = TorvoLor.StoryCrafter.StoryItem.CheckConditionType;

namespace Tests {
	public class StoryPlayerTests {
		readonly StoryPlayer _player;
		readonly List<string> _events = new List<string>();

		public StoryPlayerTests() {
			Engine.Reset();
			_player = ScriptableObject.CreateInstance<StoryPlayer>();
			// A null item yields the event type name, such as "StartedNewSequence" or
			// "EndedSequence"; a text item yields its content.
			_player.playerEvent += (type, item) => _events.Add(item == null ? type.ToString() : item.content);
		}

		/// <summary>
		/// The tests leave next at -1 for items with nothing after them, as with Text(2, "Bye")
		/// ending play.
		/// </summary>
		static StoryItem Item(int id, Kind type, int next = -1, string content = "", params int[] connections) {
			return new StoryItem { id = id, type = type, next = next, content = content, connections = connections };
		}

		static StoryItem Text(int id, string content, int next = -1) {
			return Item(id, Kind.Text, next, content);
		}

		/// <summary>A check item branching to the texts "yes" (id 90) and "no" (id 91).</summary>
		static StoryItem[] Branch(StoryItem check) {
			// Any connections the check already has are replaced; the tests expect the first (90,
			// "yes") when the check passes and the second (91, "no") when it fails.
			check.connections = new[] { 90, 91 };
			return new[] { check, Text(90, "yes"), Text(91, "no") };
		}

		static Sequence Seq(string name, params StoryItem[] items) {
			Sequence sequence = ScriptableObject.CreateInstance<Sequence>();
			sequence.name = name;
			sequence.items.AddRange(items);
			return sequence;
		}

		/// <summary>
		/// Lets a start item go in front of the array that Branch returns.
		/// </summary>
		static Sequence Seq(string name, StoryItem first, StoryItem[] rest) {
			StoryItem[] all = new StoryItem[rest.Length + 1];
			all[0] = first;
			rest.CopyTo(all, 1);
			return Seq(name, all);
		}

		static string Shown(params string[] texts) {
			// For example, Shown("yes") gives "StartedNewSequence,yes,EndedSequence".
			return "StartedNewSequence," + string.Join(",", texts) + ",EndedSequence";
		}

		/// <summary>Plays the sequence through, continuing at every text, and returns the texts shown.</summary>
		string PlayThrough(Sequence sequence) {
			// Events from earlier plays of the same player would otherwise end up in the joined
			// string.
			_events.Clear();
			_player.Play(sequence);
			while (_player.isPlaying) {
				_player.Continue();
			}
			return string.Join(",", _events);
		}

		[Fact]
		public void StoryPlayer_PlaysTextsInOrderAndEnds() {
			Sequence sequence = Seq("Intro", Item(0, Kind.Start, 1), Text(1, "Hello", 2), Text(2, "Bye"));

			// Play shows the first text at once; the first Continue shows "Bye" and the second
			// ends the sequence.
			_player.Play(sequence);
			Assert.True(_player.isPlaying);
			Assert.Equal(new[] { "StartedNewSequence", "Hello" }, _events);
			_player.Continue();
			_player.Continue();

			Assert.Equal(new[] { "StartedNewSequence", "Hello", "Bye", "EndedSequence" }, _events);
			Assert.False(_player.isPlaying);
		}

		[Fact]
		public void StoryPlayer_CheckItemsBranchByEveryCondition() {
			// The CurrentLevel row compares its content against the loaded level, so "Harbour"
			// must be loaded first.
			Engine.RegisterLevel("Harbour", () => { });
			Engine.LoadLevel("Harbour");
			_player.SetIntValue("gold", 5);
			_player.SetBoolValue("door", true);
			_player.SetStringValue("name", "Ferdinand");
			// With gold at 5, strictly greater than 5 fails, at least 5 passes, and less than or
			// equal to 4 fails.
			var table = new (Check condition, string key, string content, bool expected)[] {
				(Check.AlwaysTrue, "", "", true),
				(Check.AlwaysFalse, "", "", false),
				(Check.IsTrue, "door", "", true),
				(Check.IsFalse, "door", "", false),
				(Check.GreaterThanNumber, "gold", "5", false),
				(Check.GreaterThanOrEqualToNumber, "gold", "5", true),
				(Check.EqualToNumber, "gold", "5", true),
				(Check.DoesNotEqualToNumber, "gold", "5", false),
				(Check.LesserThanNumber, "gold", "6", true),
				(Check.LesserOrEqualThanNumber, "gold", "4", false),
				(Check.EqualToString, "name", "Ferdinand", true),
				(Check.NotEqualToString, "name", "Ferdinand", false),
				(Check.ContainsString, "name", "dina", true),
				(Check.DoesNotContainString, "name", "dina", false),
				(Check.CurrentLevel, "", "Harbour", true),
			};
			// Fails if a condition is added to the enum without a row here.
			Assert.Equal(Enum.GetValues(typeof(Check)).Length, table.Length);

			foreach (var row in table) {
				StoryItem check = Item(1, Kind.Check, -1, row.content);
				check.checkConditionType = row.condition;
				check.key = row.key;
				string shown = PlayThrough(Seq("Checks", Item(0, Kind.Start, 1), Branch(check)));
				Assert.True(shown == Shown(row.expected ? "yes" : "no"), row.condition + ": " + shown);
			}

			// A toggled check passes once only.
			StoryItem once = Item(1, Kind.Check);
			// The same sequence is played twice, so the toggle's used-up state must carry over
			// between plays.
			once.toggle = true;
			Sequence toggled = Seq("Once", Item(0, Kind.Start, 1), Branch(once));
			Assert.Equal(Shown("yes"), PlayThrough(toggled));
			Assert.Equal(Shown("no"), PlayThrough(toggled));
		}

		[Fact]
		public void StoryPlayer_ChoiceRunsOnlyTheItemsOnItsWay() {
			StoryItem set = Item(2, Kind.Set, 3, "7");
			set.key = "x";
			set.setConditionType = StoryItem.SetConditionType.SetNumber;
			StoryItem counter = Item(4, Kind.Counter, -1, "", 5);
			counter.value = 9;
			Sequence sequence = Seq("Choices", Item(0, Kind.Start, 1), Item(1, Kind.Multi, -1, "menu", 2, 4),
				set, Text(3, "Take the key", 6), counter, Text(5, "Ask", 6), Text(6, "x is ##x##"));

			_player.Play(sequence);
			// Each choice holds the text it leads to and the items that run on the way, which run
			// only when it is picked.
			List<StoryChoice> choices = _player.GetChoices();

			Assert.Equal("menu", _events[1]);
			Assert.Equal(2, choices.Count);
			Assert.Equal(3, choices[0].storyItem.id);
			Assert.Equal(new[] { set }, choices[0].executionList);
			Assert.Equal(new[] { counter }, choices[1].executionList);
			Assert.False(_player.HasIntValue("x"));

			// The picked text counts as said: play goes on at its next item.
			_player.Continue(choices[1]);
			Assert.Equal("x is ##x##", _events[2]);
			// Counter counts are stored under the sequence's unique id for the item.
			Assert.Equal(1, _player.GetIntValue(sequence.GetUniqueId(4)));
			Assert.False(_player.HasIntValue("x"));

			// Picking "Take the key" runs the set item, so x becomes 7 and ##x## is replaced; the
			// counter was not on this way and stays at 1.
			_player.Play(sequence);
			_player.Continue(_player.GetChoices()[0]);
			Assert.Equal(7, _player.GetIntValue("x"));
			Assert.Equal("x is 7", _player.GetContentFromItem(sequence.GetItem(6)));
			Assert.Equal(1, _player.GetIntValue(sequence.GetUniqueId(4)));
		}

		[Fact]
		public void StoryPlayer_RandomRunsOnlyThePickedBranch() {
			StoryItem setA = Item(2, Kind.Set, 3);
			setA.key = "a";
			StoryItem setB = Item(4, Kind.Set, 5);
			setB.key = "b";
			Sequence sequence = Seq("Dice", Item(0, Kind.Start, 1), Item(1, Kind.Random, -1, "", 2, 4), setA, Text(3, "A"), setB, Text(5, "B"));

			for (int i = 0; i < 10; i++) {
				// Clears a and b so that each round shows only the branch just picked.
				_player.values.Reset();
				string shown = PlayThrough(sequence);
				Assert.True(shown == Shown(_player.IsTrue("a") ? "A" : "B"), shown);
				Assert.NotEqual(_player.IsTrue("a"), _player.IsTrue("b"));
			}

			// Branches that all end before a text leave nothing to pick: the story ends.
			Sequence nowhere = Seq("Nowhere", Item(0, Kind.Start, 1), Item(1, Kind.Random, -1, "", 2), Item(2, Kind.Set));
			Assert.Equal("StartedNewSequence,EndedSequence", PlayThrough(nowhere));
		}

		[Fact]
		public void StoryPlayer_CounterPassesValueTimes() {
			StoryItem counter = Item(1, Kind.Counter);
			counter.value = 2;
			// With value 2 the counter passes twice and then fails, though its stored count still
			// reaches 3.
			Sequence sequence = Seq("Count", Item(0, Kind.Start, 1), Branch(counter));

			Assert.Equal(Shown("yes"), PlayThrough(sequence));
			Assert.Equal(Shown("yes"), PlayThrough(sequence));
			Assert.Equal(Shown("no"), PlayThrough(sequence));
			Assert.Equal(3, _player.GetIntValue(sequence.GetUniqueId(1)));
		}

		[Fact]
		public void StoryPlayer_SubsequenceReturnsToTheCallersNextItem() {
			Sequence sub = Seq("Sub", Item(0, Kind.Start, 1), Text(1, "In the sub"));
			// The sub sequence plays in full, then play resumes at item 3 of the caller.
			StoryItem call = Item(2, Kind.Custom, 3);
			call.actionName = "SequenceAction";
			call.asset = sub;
			Sequence main = Seq("Main", Item(0, Kind.Start, 1), Text(1, "Before", 2), call, Text(3, "After"));

			Assert.Equal(Shown("Before", "In the sub", "After"), PlayThrough(main));
		}

		[Fact]
		public void StoryPlayer_CustomStartFollowsTheStateMachine() {
			// After the first play sets the guard to state 1, the second play starts at the
			// on-state item's connection, "Pass, friend", instead of "Halt!".
			StoryObject guard = ScriptableObject.CreateInstance<StoryObject>();
			guard.uniqueId = "guard";
			guard.AddState();
			guard.AddState();
			StoryItem onState = Item(2, Kind.Custom, -1, "", 3);
			onState.actionName = "TorvoLor.Adventure.OnStateAction";
			onState.asset = guard;
			onState.value = 1;
			StoryItem setState = Item(4, Kind.Custom);
			setState.actionName = "SetStateAction";
			setState.asset = guard;
			setState.value = 1;
			Sequence sequence = Seq("Guard", Item(0, Kind.Start, 1), Text(1, "Halt!", 4), onState, Text(3, "Pass, friend"), setState);

			Assert.Equal(Shown("Halt!"), PlayThrough(sequence));
			Assert.True(_player.StateMachineIsInState(guard, guard.GetState(1)));
			Assert.Equal(Shown("Pass, friend"), PlayThrough(sequence));
		}
	}
}
