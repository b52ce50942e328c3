using System.Collections.Generic;

namespace TorvoLor.Core {
	public static class ListExtensions {
		private static readonly System.Random _random = new System.Random();

		/// <summary>
		/// One element chosen at random, each equally likely; default(T) for an empty list.
		/// </summary>
		public static T PickRandom<T>(this IList<T> list) {
			if (list.Count == 0) {
				return default(T);
			}
			return list[_random.Next(list.Count)];
		}
	}
}
