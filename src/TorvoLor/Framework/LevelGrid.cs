using System.Collections.Generic;
using UnityEngine;

namespace TorvoLor.Framework
{
	/// <summary>
	/// A walkable grid of size (world units) centred on this object, in square cells of cellSize.
	/// A cell is blocked when an enabled non-trigger collider on the "Obstacle" layer covers its
	/// centre. The grid is read on its first use, after the level's objects have removed themselves
	/// in Awake or Start; later changes come through UpdateField.
	/// </summary>
	public class LevelGrid : MonoBehaviour, IPathField
	{
		public Vector2 size = new Vector2(20f, 10f);
		public float cellSize = 0.5f;

		// The eight neighbours: the four straight ones first, then the diagonals.
		static readonly int[] _stepX = { 1, -1, 0, 0, 1, 1, -1, -1 };
		static readonly int[] _stepY = { 0, 0, 1, -1, 1, -1, 1, -1 };

		Vector2 _origin;
		int _columns;
		int _rows;
		bool[] _blocked;

		/// <summary>
		/// True when an enabled non-trigger collider on the "Obstacle" layer covers the point.
		/// </summary>
		public static bool IsObstacleAt(Vector2 point)
		{
			Collider2D[] colliders = Physics2D.OverlapPointAll(point, LayerMask.GetMask("Obstacle"));

			for(int i = 0; i < colliders.Length; i++)
			{
				if(!colliders[i].isTrigger)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reads again the cells that the bounds touch, e.g. after an obstacle was switched on or off.
		/// </summary>
		public void UpdateField(Bounds bounds)
		{
			if(_blocked == null)
			{
				return;
			}

			int minX, minY, maxX, maxY;
			GetCell(bounds.min, out minX, out minY);
			GetCell(bounds.max, out maxX, out maxY);
			UpdateCells(minX, minY, maxX, maxY);
		}

		/// <summary>
		/// A* over the cells and their eight neighbours; a diagonal step needs both cells beside it
		/// free. The path holds the cell centres after the start's cell and ends at endPos itself
		/// when its cell is free and reachable. When that cell is blocked, outside the grid or
		/// enclosed, the path ends at the reachable free cell nearest to endPos.
		/// </summary>
		public void GetPath(Vector2 startPos, Vector2 endPos, Vector2Path vectorPath)
		{
			vectorPath.Clear();

			if(_blocked == null)
			{
				Build();
			}

			int startX, startY, endX, endY;
			GetCell(startPos, out startX, out startY);
			bool endIsInside = GetCell(endPos, out endX, out endY);
			int start = startY * _columns + startX;
			int end = endY * _columns + endX;
			bool endIsFree = endIsInside && !_blocked[end];

			float[] cost = new float[_blocked.Length];
			int[] cameFrom = new int[_blocked.Length];
			bool[] closed = new bool[_blocked.Length];
			for(int i = 0; i < cost.Length; i++)
			{
				cost[i] = Mathf.Infinity;
			}

			PriorityQueue<int, float> open = new PriorityQueue<int, float>();
			cost[start] = 0f;
			open.Enqueue(start, Estimate(startX, startY, endX, endY));

			int goal = -1;
			float goalDistance = Mathf.Infinity;

			while(open.Count > 0)
			{
				int cell = open.Dequeue();
				if(closed[cell])
				{
					continue;
				}
				closed[cell] = true;

				if(endIsFree && cell == end)
				{
					goal = cell;
					break;
				}

				if(!_blocked[cell])
				{
					// Without a reachable end every reachable cell is visited; the nearest to endPos wins.
					float distance = (GetCenter(cell) - endPos).sqrMagnitude;
					if(distance < goalDistance)
					{
						goalDistance = distance;
						goal = cell;
					}
				}

				int x = cell % _columns;
				int y = cell / _columns;
				for(int i = 0; i < _stepX.Length; i++)
				{
					int nextX = x + _stepX[i];
					int nextY = y + _stepY[i];
					bool isDiagonal = _stepX[i] != 0 && _stepY[i] != 0;

					if(!IsFree(nextX, nextY) || (isDiagonal && (!IsFree(nextX, y) || !IsFree(x, nextY))))
					{
						continue;
					}

					int next = nextY * _columns + nextX;
					float nextCost = cost[cell] + (isDiagonal ? Mathf.Sqrt(2f) : 1f);
					if(nextCost < cost[next])
					{
						cost[next] = nextCost;
						cameFrom[next] = cell;
						open.Enqueue(next, nextCost + Estimate(nextX, nextY, endX, endY));
					}
				}
			}

			if(goal < 0)
			{
				return;
			}

			for(int cell = goal; cell != start; cell = cameFrom[cell])
			{
				vectorPath.Insert(0, GetCenter(cell));
			}

			if(endIsFree && goal == end)
			{
				if(vectorPath.Count > 0)
				{
					vectorPath.RemoveAt(vectorPath.Count - 1);
				}
				vectorPath.Add(endPos);
			}
		}

		void Build()
		{
			_columns = Mathf.Max(1, Mathf.RoundToInt(size.x / cellSize));
			_rows = Mathf.Max(1, Mathf.RoundToInt(size.y / cellSize));
			_origin = (Vector2)transform.position - new Vector2(_columns, _rows) * (cellSize / 2f);
			_blocked = new bool[_columns * _rows];
			UpdateCells(0, 0, _columns - 1, _rows - 1);
		}

		void UpdateCells(int minX, int minY, int maxX, int maxY)
		{
			for(int y = minY; y <= maxY; y++)
			{
				for(int x = minX; x <= maxX; x++)
				{
					int cell = y * _columns + x;
					_blocked[cell] = IsObstacleAt(GetCenter(cell));
				}
			}
		}

		/// <summary>
		/// The cell under the point, clamped into the grid; false when the point lies outside.
		/// </summary>
		bool GetCell(Vector2 point, out int x, out int y)
		{
			int column = Mathf.FloorToInt((point.x - _origin.x) / cellSize);
			int row = Mathf.FloorToInt((point.y - _origin.y) / cellSize);
			x = Mathf.Clamp(column, 0, _columns - 1);
			y = Mathf.Clamp(row, 0, _rows - 1);
			return x == column && y == row;
		}

		Vector2 GetCenter(int cell)
		{
			return _origin + new Vector2(cell % _columns + 0.5f, cell / _columns + 0.5f) * cellSize;
		}

		bool IsFree(int x, int y)
		{
			return x >= 0 && y >= 0 && x < _columns && y < _rows && !_blocked[y * _columns + x];
		}

		/// <summary>
		/// The straight distance in cells: never more than the walk, so A* finds the shortest path.
		/// </summary>
		static float Estimate(int x, int y, int endX, int endY)
		{
			return Vector2.Distance(new Vector2(x, y), new Vector2(endX, endY));
		}
	}
}
