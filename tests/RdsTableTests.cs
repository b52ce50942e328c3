using System;
using System.Collections.Generic;
using System.Linq;
using rds;
using Xunit;

namespace Tests {
	/// <summary>
	/// The drawing rules of the RDS table (stubs/rds), through the interfaces in src/rds.
	/// </summary>
	public class RdsTableTests {
		/// <summary>A plain entry holding a value.</summary>
		class Value<T> : IRDSValue<T> {
			public event EventHandler rdsPreResultEvaluation;
			public event EventHandler rdsHit;
			public event ResultEventHandler rdsPostResultEvaluation;
			public double rdsProbability { get; set; } = 1;
			public bool rdsUnique { get; set; }
			public bool rdsAlways { get; set; }
			public bool rdsEnabled { get; set; } = true;
			public RDSTable rdsTable { get; set; }
			public T rdsValue { get; set; }

			public void OnRDSPreResultEvaluation(EventArgs e) { rdsPreResultEvaluation?.Invoke(this, e); }
			public void OnRDSHit(EventArgs e) { rdsHit?.Invoke(this, e); }
			public void OnRDSPostResultEvaluation(ResultEventArgs e) { rdsPostResultEvaluation?.Invoke(this, e); }
			public string ToString(int indentationlevel) { return new string('\t', indentationlevel) + rdsValue; }
		}

		/// <summary>A creator: each hit yields a new coin numbered after the last.</summary>
		class Mint : Value<int>, IRDSObjectCreator {
			public IRDSObject rdsCreateInstance() {
				IRDSValue<int> coin = new Value<int>();
				coin.rdsValue = ++rdsValue;
				return coin;
			}
		}

		static Value<string> Item(string name) {
			return new Value<string> { rdsValue = name };
		}

		static RDSTable Table(int count, params IRDSObject[] contents) {
			return new RDSTable(contents, count, 1, false, false, true);
		}

		[Fact]
		public void TableDrawsByItsRules() {
			RDSTable.rdsRandom = new Random(7);

			// Always-drops come first and are part of the count; the table becomes the entries' table.
			Value<string> gold = Item("gold");
			Value<string> sword = Item("sword");
			sword.rdsAlways = true;
			RDSTable table = Table(3, gold, sword);
			List<IRDSObject> result = table.rdsResult.ToList();
			Assert.Equal(3, result.Count);
			Assert.Same(sword, result[0]);
			Assert.Same(table, sword.rdsTable);

			// Disabled entries never drop, a unique entry at most once, whatever their weight.
			Value<string> off = Item("off");
			off.rdsEnabled = false;
			off.rdsProbability = 1000;
			Value<string> ring = Item("ring");
			ring.rdsUnique = true;
			ring.rdsProbability = 1000;
			table = Table(5, off, ring, gold);
			for (int i = 0; i < 50; i++) {
				result = table.rdsResult.ToList();
				Assert.Equal(5, result.Count);
				Assert.DoesNotContain(off, result);
				Assert.Equal(1, result.Count(entry => entry == ring));
			}
			// With nothing left to draw, the table gives fewer than its count.
			Assert.Equal(new IRDSObject[] { ring }, Table(5, off, ring).rdsResult);

			// Draws follow the weights: 3 to 1, and a weight of 0 never drops.
			Value<string> often = Item("often");
			often.rdsProbability = 3;
			Value<string> never = Item("never");
			never.rdsProbability = 0;
			result = Table(4000, often, gold, never).rdsResult.ToList();
			Assert.InRange(result.Count(entry => entry == often), 2800, 3200);
			Assert.DoesNotContain(never, result);

			// A nested table adds its own result; a creator adds a new instance with its value set.
			Value<string> gem = Item("gem");
			RDSTable inner = Table(2, gem);
			inner.rdsAlways = true;
			Mint mint = new Mint { rdsAlways = true };
			RDSTable outer = Table(0, inner, mint);
			List<string> log = new List<string>();
			IEnumerable<IRDSObject> posted = null;
			void Watch(IRDSObject entry, string name) {
				entry.rdsPreResultEvaluation += (sender, e) => log.Add("pre " + name);
				entry.rdsHit += (sender, e) => log.Add("hit " + name);
				entry.rdsPostResultEvaluation += (sender, e) => log.Add("post " + name + " " + e.Result.Count());
			}
			Watch(outer, "outer");
			Watch(inner, "inner");
			Watch(mint, "mint");
			Watch(gem, "gem");
			outer.rdsPostResultEvaluation += (sender, e) => posted = e.Result;

			result = outer.rdsResult.ToList();
			Assert.Equal(new[] { "gem", "gem", "1" }, result.Select(entry => entry.ToString(0)));
			Assert.IsType<Value<int>>(result[2]);
			Assert.Equal(result, posted);

			// The three events: pre-evaluation once on the table and each entry, hits, post on each
			// dropped entry and the table with what it yielded.
			Assert.Equal(new[] {
				"pre outer", "pre inner", "pre mint",
				"hit inner", "pre gem", "hit gem", "post gem 1", "hit gem", "post gem 1", "post inner 2",
				"hit mint", "post mint 1", "post outer 3" }, log);

			// Each evaluation is new: the creator makes another instance.
			Assert.Equal("2", outer.rdsResult.Last().ToString(0));
		}
	}
}
