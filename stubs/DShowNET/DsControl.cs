// A plain stand-in for the filter graph part of DShowNET, the .NET wrapper of Windows' DirectShow,
// which these machines lack: only the types and members that SubtitleCreator calls, written from
// its calls. DShowNET.Dvd.DvdGraphBuilder (DvdGraphBuilder.cs) implements these interfaces.
using System;

namespace DShowNET
{
	public interface IGraphBuilder
	{
	}

	public interface IMediaControl
	{
		int Run();
		int Pause();
		int Stop();
	}

	public interface IMediaEventEx
	{
		int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
		int GetEvent(out DsEvCode lEventCode, out int lParam1, out int lParam2, int msTimeout);
	}

	public interface IVideoWindow
	{
		int put_Owner(IntPtr Owner);
		int put_WindowStyle(int WindowStyle);
		int SetWindowPosition(int Left, int Top, int Width, int Height);
		int put_Visible(int Visible);
	}

	public interface IVideoFrameStep
	{
		int Step(int dwFrames, object pStepObject);
	}

	/// <summary>The DVD events: lParam1 of DvdCurrentHmsfTime holds hours, minutes, seconds and
	/// frames in its bytes from the lowest; DvdButtonChange gives the number of buttons and the
	/// selected one.</summary>
	public enum DsEvCode
	{
		DvdDomChange = 0x101, DvdTitleChange = 0x102, DvdChaptStart = 0x103, DvdButtonChange = 0x107,
		DvdCmdEnd = 0x117, DvdCurrentHmsfTime = 0x11a
	}

	public struct DsPOINT
	{
		public int X;
		public int Y;
	}
}
