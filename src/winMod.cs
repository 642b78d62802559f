/*
 * Makes the game window fill the primary screen on Windows through user32 calls and hides the
 * taskbar while the game runs. Start hides the taskbar, reads the screen size, replaces the
 * foreground window's style and moves that window to cover the screen. OnGUI draws a close button
 * in the top-right corner that shows the taskbar again and quits.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class winMod : MonoBehaviour {

	const uint SWP_SHOWWINDOW = 0x0040;
	const int GWL_STYLE = -16;
	const int WS_BORDER = 1;
	const int SM_CXSCREEN = 0;
	const int SM_CYSCREEN = 1;
	const int SW_HIDE = 0;
	const int SW_RESTORE = 9;

	public Rect screenPosition;

	/// <summary>
	/// These user32 imports exist only on Windows, and on other platforms calling them fails at
	/// runtime.
	/// </summary>
	[DllImport("user32.dll", CharSet = CharSet.Auto)] 
	private static extern IntPtr SetWindowLong(IntPtr hwnd, int _nIndex, int dwNewLong);   
	
	[DllImport("user32.dll", CharSet = CharSet.Auto)]  
	private static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y,  
	                                        int cx, int cy, uint uFlags);
	
	[DllImport("user32.dll", CharSet = CharSet.Auto)]   
	private static extern IntPtr GetForegroundWindow();
	
	[DllImport("user32.dll", CharSet = CharSet.Auto)] 
	private static extern int GetSystemMetrics(int direc);//获取屏幕分辨率
	
	// 需要被隐藏的窗体（任务栏）
	[DllImport("user32.dll", EntryPoint="FindWindow")]    
	public static extern int FindWindow(string lpClassName, string lpWindowName);
	// 隐藏窗口
	[DllImport("user32.dll", SetLastError=true)]
	public static extern int ShowWindow(int hwnd, int nCmdShow);

	void Start () {
		// 隐藏任务栏    
		ShowWindow(FindWindow("Shell_TrayWnd", null), SW_HIDE);
		// The primary screen's width and height in pixels.
		int width = GetSystemMetrics (SM_CXSCREEN);
		int height = GetSystemMetrics (SM_CYSCREEN);
		screenPosition = new Rect (0, 0, width, height);
		// Both the style change and the move apply to whatever window is in the foreground at
		// Start. The style is replaced as a whole by the value WS_BORDER.
		SetWindowLong (GetForegroundWindow(), GWL_STYLE, WS_BORDER);
		// An insert-after value of 0 places the window at the top of the z-order, and its position
		// and size come from screenPosition.
		SetWindowPos(GetForegroundWindow(), 0, (int)screenPosition.x, (int)screenPosition.y, (int)screenPosition.width, (int)screenPosition.height, SWP_SHOWWINDOW);
	}

	void OnGUI() {
		// The 40x40 button ends 5 px from the right edge and starts 5 px from the top, so on a
		// 1920-pixel-wide screen it starts at x 1875.
		int left = (int)screenPosition.width - 45;
		int top = 5;
		int width = 40;
		int height = 40;
		Rect shutDownButton = new Rect (left, top, width, height);
		if (GUI.Button (shutDownButton, "关闭")) {
			//顯示windows 窗口
			ShowWindow(FindWindow("Shell_TrayWnd", null), SW_RESTORE);
			Application.Quit();
		}
	}

	// However the game ends, the taskbar hidden at Start is shown again.
	void OnApplicationQuit() {
		ShowWindow(FindWindow("Shell_TrayWnd", null), SW_RESTORE);
	}

}
