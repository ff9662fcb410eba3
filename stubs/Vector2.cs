// Stand-in for Managed DirectX 1.x (Microsoft.DirectX), a Windows-only library: only what Kioku calls.
namespace Microsoft.DirectX {
	/// <summary>2次元ベクトル。</summary>
	public struct Vector2 {
		public float X;
		public float Y;
		public static readonly Vector2 Empty = new Vector2();
	}
}
