using System.Collections.Generic;

namespace TorvoLor.Core {
	public static class ListExtensions {
		private static readonly System.Random _random = new System.Random();

		/// <summary>
		/// One element chosen at random, each equally likely.
		/// </summary>
		public static T PickRandom<T>(this IList<T> list) {
			return list[_random.Next(list.Count)];
		}
	}
}
