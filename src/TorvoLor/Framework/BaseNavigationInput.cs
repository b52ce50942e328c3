using System.Collections.Generic;
using UnityEngine;

namespace TorvoLor.Framework {
	public enum HorizontalDirection { Left, Center, Right }
	public enum VerticalDirection { Up, Center, Down }

	/// <summary>
	/// Hands menu navigation to the receiver added last.
	/// </summary>
	public class BaseNavigationInput : MonoBehaviour {
		/// <summary>
		/// Set by Add, so the press that opened a receiver is not passed to it as well.
		/// </summary>
		protected bool _skipFrame;
		/// <summary>
		/// How far an axis must be pushed to count as a direction.
		/// </summary>
		protected float errorMargin = 0.3f;

		private List<INavigationInput> _receivers = new List<INavigationInput>();
		private HorizontalDirection _horizontal = HorizontalDirection.Center;
		private VerticalDirection _vertical = VerticalDirection.Center;

		private INavigationInput receiver {
			get { return _receivers.Count > 0 ? _receivers[_receivers.Count - 1] : null; }
		}

		/// <summary>
		/// The receiver gets the input until it is removed or another one is added; adding it
		/// again moves it to the top.
		/// </summary>
		public void Add(INavigationInput navigationInput) {
			_receivers.Remove(navigationInput);
			_receivers.Add(navigationInput);
			_skipFrame = true;
		}

		public void Remove(INavigationInput navigationInput) {
			_receivers.Remove(navigationInput);
		}

		/// <summary>
		/// The base reads no device: it only lets the skipped frame pass.
		/// </summary>
		public virtual void Update() {
			_skipFrame = false;
		}

		/// <summary>
		/// A direction fires once when the input changes to it; Center fires nothing.
		/// </summary>
		protected void SetHorizontalInput(HorizontalDirection direction) {
			if (direction == _horizontal) {
				return;
			}

			_horizontal = direction;
			if (direction == HorizontalDirection.Left) {
				InputLeft();
			} else if (direction == HorizontalDirection.Right) {
				InputRight();
			}
		}

		protected void SetVerticalInput(VerticalDirection direction) {
			if (direction == _vertical) {
				return;
			}

			_vertical = direction;
			if (direction == VerticalDirection.Up) {
				InputUp();
			} else if (direction == VerticalDirection.Down) {
				InputDown();
			}
		}

		protected void InputUp() {
			if (receiver != null) {
				receiver.InputUp();
			}
		}

		protected void InputDown() {
			if (receiver != null) {
				receiver.InputDown();
			}
		}

		protected void InputLeft() {
			if (receiver != null) {
				receiver.InputLeft();
			}
		}

		protected void InputRight() {
			if (receiver != null) {
				receiver.InputRight();
			}
		}

		protected void InputEnter() {
			if (receiver != null) {
				receiver.InputEnter();
			}
		}

		protected void InputBack() {
			if (receiver != null) {
				receiver.InputBack();
			}
		}
	}
}
