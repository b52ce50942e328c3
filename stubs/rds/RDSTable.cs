// Replacement for the RDS (random distribution system) library (no registry serves it): the concrete loot table.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace rds {
	/// <summary>
	/// A table is an IRDSObject too, so tables nest. Each read of rdsResult is a new evaluation.
	/// </summary>
	public class RDSTable : IRDSTable {
		/// <summary>
		/// The random source of all tables; replace it with a seeded one for repeatable draws.
		/// </summary>
		public static Random rdsRandom = new Random();

		private readonly List<IRDSObject> _contents = new List<IRDSObject>();

		public event EventHandler rdsPreResultEvaluation;
		public event EventHandler rdsHit;
		public event ResultEventHandler rdsPostResultEvaluation;

		public int rdsCount { get; set; }
		public double rdsProbability { get; set; }
		public bool rdsUnique { get; set; }
		public bool rdsAlways { get; set; }
		public bool rdsEnabled { get; set; }
		public RDSTable rdsTable { get; set; }

		public IEnumerable<IRDSObject> rdsContents { get { return _contents; } }

		public RDSTable(IEnumerable<IRDSObject> contents, int count, double probability, bool unique, bool always, bool enabled) {
			rdsCount = count;
			rdsProbability = probability;
			rdsUnique = unique;
			rdsAlways = always;
			rdsEnabled = enabled;
			if (contents != null) {
				foreach (IRDSObject entry in contents) {
					AddEntry(entry);
				}
			}
		}

		/// <summary>
		/// Adds an entry and makes this its table.
		/// </summary>
		public void AddEntry(IRDSObject entry) {
			_contents.Add(entry);
			entry.rdsTable = this;
		}

		/// <summary>
		/// Pre-evaluation on the table and every entry (once per draw, also for a nested table); then the
		/// enabled always-drops, then (rdsCount minus those) draws weighted by rdsProbability among the
		/// enabled entries, where a unique entry that dropped already is out. A hit entry gets rdsHit; a
		/// table adds its own result, a creator a new instance. Post-evaluation on each dropped entry
		/// and on the table carries what it yielded.
		/// </summary>
		public IEnumerable<IRDSObject> rdsResult {
			get {
				OnRDSPreResultEvaluation(EventArgs.Empty);
				return Evaluate();
			}
		}

		/// <summary>
		/// The draw after this table's own pre-evaluation, which a nested table got with its siblings.
		/// </summary>
		private List<IRDSObject> Evaluate() {
			List<IRDSObject> result = new List<IRDSObject>();
			List<IRDSObject> dropped = new List<IRDSObject>();

			foreach (IRDSObject entry in _contents) {
				entry.OnRDSPreResultEvaluation(EventArgs.Empty);
			}

			List<IRDSObject> always = _contents.Where(entry => entry.rdsEnabled && entry.rdsAlways).ToList();
			foreach (IRDSObject entry in always) {
				Drop(entry, result, dropped);
			}

			for (int i = always.Count; i < rdsCount; i++) {
				List<IRDSObject> candidates = _contents.Where(entry => entry.rdsEnabled && !(entry.rdsUnique && dropped.Contains(entry))).ToList();
				double total = candidates.Sum(entry => entry.rdsProbability);
				if (total <= 0) {
					break;
				}
				double hit = rdsRandom.NextDouble() * total;
				IRDSObject picked = candidates[candidates.Count - 1];
				foreach (IRDSObject entry in candidates) {
					hit -= entry.rdsProbability;
					if (hit < 0) {
						picked = entry;
						break;
					}
				}
				Drop(picked, result, dropped);
			}

			OnRDSPostResultEvaluation(new ResultEventArgs(result));
			return result;
		}

		private static void Drop(IRDSObject entry, List<IRDSObject> result, List<IRDSObject> dropped) {
			dropped.Add(entry);
			entry.OnRDSHit(EventArgs.Empty);
			if (entry is RDSTable) {
				// A table posts its own result.
				result.AddRange(((RDSTable)entry).Evaluate());
				return;
			}
			IRDSObject yielded = entry is IRDSObjectCreator ? ((IRDSObjectCreator)entry).rdsCreateInstance() : entry;
			result.Add(yielded);
			entry.OnRDSPostResultEvaluation(new ResultEventArgs(new[] { yielded }));
		}

		public void OnRDSPreResultEvaluation(EventArgs e) {
			rdsPreResultEvaluation?.Invoke(this, e);
		}

		public void OnRDSHit(EventArgs e) {
			rdsHit?.Invoke(this, e);
		}

		public void OnRDSPostResultEvaluation(ResultEventArgs e) {
			rdsPostResultEvaluation?.Invoke(this, e);
		}

		public string ToString(int indentationlevel) {
			StringBuilder builder = new StringBuilder();
			builder.Append(new string('\t', indentationlevel)).AppendFormat(CultureInfo.InvariantCulture,
				"RDSTable: count={0} probability={1} unique={2} always={3} enabled={4}", rdsCount, rdsProbability, rdsUnique, rdsAlways, rdsEnabled);
			foreach (IRDSObject entry in _contents) {
				builder.Append('\n').Append(entry.ToString(indentationlevel + 1));
			}
			return builder.ToString();
		}
	}
}
