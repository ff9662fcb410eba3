// Stand-in for Managed DirectX 1.x DirectInput, a Windows-only input device: only what Kioku calls.
// The mouse's button presses and releases on a window are kept in a buffer until they are read.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput {
	public enum MouseOffset { Button0 = 12, Button1 = 13 }

	public struct BufferedData {
		public MouseOffset Offset;
		/// <summary>押下なら0x80、離したなら0。</summary>
		public int Data;
	}

	public class Device {
		private int buffersize;
		private Queue<BufferedData> buffer = new Queue<BufferedData>();

		public Device(Control control, int buffersize) {
			this.buffersize = buffersize;
			control.MouseDown += MouseDown;
			control.MouseUp += MouseUp;
		}

		private void MouseDown(object sender, MouseEventArgs e) {
			Add(e.Button, 0x80);
		}

		private void MouseUp(object sender, MouseEventArgs e) {
			Add(e.Button, 0);
		}

		private void Add(MouseButtons button, int data) {
			if (buffer.Count == buffersize) return;
			if (button == MouseButtons.Left) buffer.Enqueue(new BufferedData { Offset = MouseOffset.Button0, Data = data });
			if (button == MouseButtons.Right) buffer.Enqueue(new BufferedData { Offset = MouseOffset.Button1, Data = data });
		}

		/// <summary>前回から溜まった入力を取り出します。</summary>
		public BufferedData[] GetBufferedData() {
			BufferedData[] data = buffer.ToArray();
			buffer.Clear();
			return data;
		}
	}
}
