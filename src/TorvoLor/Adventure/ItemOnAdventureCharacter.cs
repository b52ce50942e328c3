/*
 * Describes using an item on a character: the item, the dialogue to play, the character state it
 * applies in, and whether the item is removed afterwards.
 */
namespace TorvoLor.Adventure
{
	using TorvoLor.StoryCrafter;

	[System.Serializable]
	public class ItemOnAdventureCharacter
	{
		public enum State
		{
			AnyState = -1,
			State0, 
			State1, 
			State2, 
			State3, 
			State4, 
			State5, 
			State6, 
			State7, 
			State8,
			State9,
		};

		public AdventureItem item;
		public Sequence dialogue;
		public State onState = State.AnyState;
		public bool RemoveItem = true;

		/// <summary>
		/// AnyState matches every number; otherwise State0 through State9 map to 0 through 9, so
		/// State3 matches only 3.
		/// </summary>
		public bool IsUsableOnState(int stateNumber)
		{
			if(onState == State.AnyState)
			{
				return true;
			}

			return stateNumber == (int)onState;
		}
	}
}
