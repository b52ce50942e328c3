/*
 * Plays one serialized clip for each adventure event (item gained, item removed, item used,
 * movement command), each through the inherited Play with 1f as its second argument.
 */
using UnityEngine;
using TorvoLor;
using TorvoLor.Framework;

namespace TorvoLor.Adventure
{
	public class AdventureAudioManager : BaseAudioManager
	{
        [SerializeField]
        protected AudioClip _gotItem;
        [SerializeField]
        protected AudioClip _removedItem;
        [SerializeField]
        protected AudioClip _useItemSound;
        [SerializeField]
        protected AudioClip _movementCommandSound;

		public void GotItem()
		{
			Play(_gotItem, 1f);
		}

        public void RemoveItem()
        {
            Play(_removedItem, 1f);
        }

        public void UseItem()
        {
            Play(_useItemSound, 1f);
        }

        public void MovementCommand()
        {
            Play(_movementCommandSound, 1f);
        }
	}
}
