/*
 * Keeps one static, assembly-wide Hashtable that any code can read or write.
 */
using System.Collections;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Net.Sockets;
using System.Media;
using System.Windows.Forms.VisualStyles;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;
using Microsoft.DirectX.AudioVideoPlayback;

internal class SharedData
{
	/// <summary>
	/// Stays null until some code assigns a table to it. Keys and values are untyped objects.
	/// </summary>
	internal static Hashtable Entries;
}
