/*
 * Maps abstract buttons and axes onto Unity Input for a keyboard-and-mouse slot (Index.Zero), four
 * numbered joysticks, or Index.Any. A button goes through GetKeycode, which picks one KeyCode per
 * call, and then through Input.GetKeyDown, GetKeyUp or GetKey. Axes are read from Input Manager
 * axes named by a prefix plus the integer value of the index, so those axes must exist. GetState
 * polls everything into a fresh GamepadState; GetActiveState reports whether anything is pressed
 * or deflected.
 */
using System;
using UnityEngine;

namespace GamepadInput
{
	public static class GameInput
	{
		/// <summary>
		/// True only in the frame the chosen key goes down.
		/// </summary>
		public static bool GetButtonDown(Button button, Index controlIndex)
		{
			KeyCode code = GetKeycode(button, controlIndex);
			return Input.GetKeyDown(code);
		}
		
		/// <summary>
		/// True only in the frame the chosen key is released.
		/// </summary>
		public static bool GetButtonUp(Button button, Index controlIndex)
		{
			KeyCode code = GetKeycode(button, controlIndex, true);
			return Input.GetKeyUp(code);
		}
		
		/// <summary>
		/// True in every frame the chosen key is held.
		/// </summary>
		public static bool GetButton(Button button, Index controlIndex)
		{
			KeyCode code = GetKeycode(button, controlIndex);
			return Input.GetKey(code);
		}
		
		//双按键接受指令（有点sb）
		public static Vector2 GetAxis(Axis axis, Index controlIndex, bool raw)
		{
			// Each name is a prefix plus the integer value of controlIndex, for example L_XAxis_
			// followed by that number.
			string X = string.Empty;
			string Y = string.Empty;
			switch (axis)
			{
			case Axis.Dpad:
				X = "DPad_XAxis_" + (int)controlIndex;
				Y = "DPad_YAxis_" + (int)controlIndex;
				break;
			case Axis.LS:
				X = "L_XAxis_" + (int)controlIndex;
				Y = "L_YAxis_" + (int)controlIndex;
				break;
			case Axis.RS:
				X = "R_XAxis_" + (int)controlIndex;
				Y = "R_YAxis_" + (int)controlIndex;
				break;
			}
			
			Vector2 input = Vector2.zero;
			
			// Input.GetAxis throws for an axis name that is not defined in the Input Manager. The
			// catch logs the problem and returns whatever was filled before the throw, usually
			// zero.
			try
			{
				//手柄1
				if (!raw)
				{
					input.x = Mathf.Clamp(Input.GetAxis(X), -1f, 1f);
					// Y is negated, so a configured axis reading 0.6 returns y = -0.6.
					input.y = Mathf.Clamp(-Input.GetAxis(Y), -1f, 1f);
				}
				else
				{
					// GetAxisRaw skips Unity's smoothing, but the result is still clamped to
					// -1..1.
					input.x = Mathf.Clamp(Input.GetAxisRaw(X), -1f, 1f);
					input.y = Mathf.Clamp(-Input.GetAxisRaw(Y), -1f, 1f);
				}
				
				//手柄2接受键盘
				if (controlIndex == Index.Any)
				{
					// For the zero value of Index, the same axis with suffix 5 is added to the
					// first reading and the sum is clamped. For example, x of 0.8 plus 0.5 gives
					// 1.
					switch (axis)
					{
					case Axis.Dpad:
						X = "DPad_XAxis_" + 5;
						Y = "DPad_YAxis_" + 5;
						break;
					case Axis.LS:
						X = "L_XAxis_" + 5;
						Y = "L_YAxis_" + 5;
						break;
					case Axis.RS:
						X = "R_XAxis_" + 5;
						Y = "R_YAxis_" + 5;
						break;
					}
					
					if (!raw)
					{
						input.x = Mathf.Clamp(input.x + Input.GetAxis(X), -1f, 1f);
						// Subtracting keeps the same sign flip for y as in the first reading.
						input.y = Mathf.Clamp(input.y - Input.GetAxis(Y), -1f, 1f);
					}
					else
					{
						input.x = Mathf.Clamp(input.x + Input.GetAxisRaw(X), -1f, 1f);
						input.y = Mathf.Clamp(input.y - Input.GetAxisRaw(Y), -1f, 1f);
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				Debug.LogWarning("Have you set up all axes correctly? \nThe easiest solution is to replace the InputManager.asset with version located in the GamepadInput package. \nWarning: do so will overwrite any existing input");
			}
			
			return input;
		}
		
		// For a release (up) the chooser looks for the key let go this frame, not one held.
		private static bool Held(KeyCode key, bool up)
		{
			return up ? Input.GetKeyUp(key) : Input.GetKey(key);
		}

		/// <summary>
		/// Returns one KeyCode for a button and an index. Where a button has two keyboard keys, the
		/// first is returned if it is currently held (for up, let go this frame) and the second
		/// otherwise, so GetButton is true while either key is held.
		/// </summary>
		private static KeyCode GetKeycode(Button button, Index controlIndex, bool up = false)
		{
			switch (controlIndex)
			{
			case Index.Zero:
				//返回键盘设定
				switch (button)
				{
				case Button.A:
					if (Held(KeyCode.Return, up) == true) return KeyCode.Return;
					return KeyCode.KeypadEnter;
				case Button.B:
					if (Held(KeyCode.Backspace, up) == true) return KeyCode.Backspace;
					return KeyCode.Delete;
				case Button.X:
					return KeyCode.X;
				case Button.Y:
					return KeyCode.Y;
				case Button.RT:
					return KeyCode.Mouse0;
				case Button.LT:
					if (Held(KeyCode.Space, up) == true) return KeyCode.Space;
					return KeyCode.Keypad0;
				case Button.LB:
					if (Held(KeyCode.LeftControl, up) == true) return KeyCode.LeftControl;
					return KeyCode.RightControl;
				case Button.RB:
					return KeyCode.Mouse1;
				case Button.Back:
					return KeyCode.Escape;
				case Button.Start:
					return KeyCode.P;
				case Button.LS:
					if (Held(KeyCode.LeftShift, up) == true) return KeyCode.LeftShift;
					return KeyCode.RightShift;
				case Button.RS:
					return KeyCode.Mouse2;
				}
				break;
			// All joystick slots share one layout: A is button 2, B 1, X 3, Y 0, LT 4, RT 5, LB 6,
			// RB 7, Back 8, Start 9, LS 10, RS 11.
			case Index.One:
				switch (button)
				{
				case Button.A:
					return KeyCode.Joystick1Button2;
				case Button.B:
					return KeyCode.Joystick1Button1;
				case Button.X:
					return KeyCode.Joystick1Button3;
				case Button.Y:
					return KeyCode.Joystick1Button0;
				case Button.RT:
					return KeyCode.Joystick1Button5;
				case Button.LT:
					return KeyCode.Joystick1Button4;
				case Button.LB:
					return KeyCode.Joystick1Button6;
				case Button.RB:
					return KeyCode.Joystick1Button7;
				case Button.Back:
					return KeyCode.Joystick1Button8;
				case Button.Start:
					return KeyCode.Joystick1Button9;
				case Button.LS:
					return KeyCode.Joystick1Button10;
				case Button.RS:
					return KeyCode.Joystick1Button11;
				}
				break;
			// Same layout as Index.One, on joystick 2.
			case Index.Two:
				switch (button)
				{
				case Button.A:
					return KeyCode.Joystick2Button2;
				case Button.B:
					return KeyCode.Joystick2Button1;
				case Button.X:
					return KeyCode.Joystick2Button3;
				case Button.Y:
					return KeyCode.Joystick2Button0;
				case Button.RT:
					return KeyCode.Joystick2Button5;
				case Button.LT:
					return KeyCode.Joystick2Button4;
				case Button.LB:
					return KeyCode.Joystick2Button6;
				case Button.RB:
					return KeyCode.Joystick2Button7;
				case Button.Back:
					return KeyCode.Joystick2Button8;
				case Button.Start:
					return KeyCode.Joystick2Button9;
				case Button.LS:
					return KeyCode.Joystick2Button10;
				case Button.RS:
					return KeyCode.Joystick2Button11;
				}
				break;
			// Same layout as Index.One, on joystick 3.
			case Index.Three:
				switch (button)
				{
				case Button.A:
					return KeyCode.Joystick3Button2;
				case Button.B:
					return KeyCode.Joystick3Button1;
				case Button.X:
					return KeyCode.Joystick3Button3;
				case Button.Y:
					return KeyCode.Joystick3Button0;
				case Button.RT:
					return KeyCode.Joystick3Button5;
				case Button.LT:
					return KeyCode.Joystick3Button4;
				case Button.LB:
					return KeyCode.Joystick3Button6;
				case Button.RB:
					return KeyCode.Joystick3Button7;
				case Button.Back:
					return KeyCode.Joystick3Button8;
				case Button.Start:
					return KeyCode.Joystick3Button9;
				case Button.LS:
					return KeyCode.Joystick3Button10;
				case Button.RS:
					return KeyCode.Joystick3Button11;
				}
				break;
			// Same layout as Index.One, on joystick 4.
			case Index.Four:
				switch (button)
				{
				case Button.A:
					return KeyCode.Joystick4Button2;
				case Button.B:
					return KeyCode.Joystick4Button1;
				case Button.X:
					return KeyCode.Joystick4Button3;
				case Button.Y:
					return KeyCode.Joystick4Button0;
				case Button.RT:
					return KeyCode.Joystick4Button5;
				case Button.LT:
					return KeyCode.Joystick4Button4;
				case Button.LB:
					return KeyCode.Joystick4Button6;
				case Button.RB:
					return KeyCode.Joystick4Button7;
				case Button.Back:
					return KeyCode.Joystick4Button8;
				case Button.Start:
					return KeyCode.Joystick4Button9;
				case Button.LS:
					return KeyCode.Joystick4Button10;
				case Button.RS:
					return KeyCode.Joystick4Button11;
				}
				break;
			// A keyboard or mouse key bound to the button wins while it is held (for up, in the frame
			// it is let go). Otherwise the JoystickButtonN code is returned, which Unity matches on
			// any joystick.
			case Index.Any:
				//键盘优先，否则任意手柄
				switch (button)
				{
				case Button.A:
					if (Held(KeyCode.Return, up) == true) return KeyCode.Return;
					if (Held(KeyCode.KeypadEnter, up) == true) return KeyCode.KeypadEnter;
					return KeyCode.JoystickButton2;
				case Button.B:
					if (Held(KeyCode.Backspace, up) == true) return KeyCode.Backspace;
					if (Held(KeyCode.Delete, up) == true) return KeyCode.Delete;
					return KeyCode.JoystickButton1;
				case Button.X:
					if (Held(KeyCode.X, up) == true) return KeyCode.X;
					return KeyCode.JoystickButton3;
				case Button.Y:
					if (Held(KeyCode.Y, up) == true) return KeyCode.Y;
					return KeyCode.JoystickButton0;
				case Button.RT:
					if (Held(KeyCode.Mouse0, up) == true) return KeyCode.Mouse0;
					return KeyCode.JoystickButton5;
				case Button.LT:
					if (Held(KeyCode.Space, up) == true) return KeyCode.Space;
					if (Held(KeyCode.Keypad0, up) == true) return KeyCode.Keypad0;
					return KeyCode.JoystickButton4;
				case Button.LB:
					if (Held(KeyCode.LeftControl, up) == true) return KeyCode.LeftControl;
					if (Held(KeyCode.RightControl, up) == true) return KeyCode.RightControl;
					return KeyCode.JoystickButton6;
				case Button.RB:
					if (Held(KeyCode.Mouse1, up) == true) return KeyCode.Mouse1;
					return KeyCode.JoystickButton7;
				case Button.Back:
					if (Held(KeyCode.Escape, up) == true) return KeyCode.Escape;
					return KeyCode.JoystickButton8;
				case Button.Start:
					if (Held(KeyCode.P, up) == true) return KeyCode.P;
					return KeyCode.JoystickButton9;
				case Button.LS:
					if (Held(KeyCode.LeftShift, up) == true) return KeyCode.LeftShift;
					if (Held(KeyCode.RightShift, up) == true) return KeyCode.RightShift;
					return KeyCode.JoystickButton10;
				case Button.RS:
					if (Held(KeyCode.Mouse2, up) == true) return KeyCode.Mouse2;
					return KeyCode.JoystickButton11;
				}
				break;
			}
			
			// Reached only for an index or button without a case.
			return KeyCode.None;
		}
		
		//所有按钮
		public static GamepadState GetState(Index controlIndex, bool raw)
		{
			// Buttons use held state through GetButton, not press or release edges, and every call
			// builds a new GamepadState.
			GamepadState state = new GamepadState();
			
			state.A = GetButton(Button.A, controlIndex);
			state.B = GetButton(Button.B, controlIndex);
			state.Y = GetButton(Button.Y, controlIndex);
			state.X = GetButton(Button.X, controlIndex);
			state.RT = GetButton(Button.RT, controlIndex);
			state.LT = GetButton(Button.LT, controlIndex);
			state.Back = GetButton(Button.Back, controlIndex);
			state.Start = GetButton(Button.Start, controlIndex);
			state.RS = GetButton(Button.RS, controlIndex);
			state.LS = GetButton(Button.LS, controlIndex);
			state.RB = GetButton(Button.RB, controlIndex);
			state.LB = GetButton(Button.LB, controlIndex);
			
			state.LSAxis = GetAxis(Axis.LS, controlIndex, raw);
			state.RSAxis = GetAxis(Axis.RS, controlIndex, raw);
			state.dPadAxis = GetAxis(Axis.Dpad, controlIndex, raw);
			// D-pad directions come from the signs of x and the already negated y. For example,
			// dPadAxis (-0.4, 0.7) sets Left and Up.
			state.Left = state.dPadAxis.x < 0;
			state.Right = state.dPadAxis.x > 0;
			state.Up = state.dPadAxis.y > 0;
			state.Down = state.dPadAxis.y < 0;
			return state;
		}
		
		//确定手柄是否激活（没用）
		public static bool GetActiveState(Index controlIndex)
		{
			// Returns at the first held button or non-zero stick or D-pad, checked in the order
			// written. Axes are read smoothed, and any value other than Vector2.zero counts as
			// active.
			if (GetButton(Button.A, controlIndex) || GetButton(Button.B, controlIndex) || 
			    GetButton(Button.Y, controlIndex) || GetButton(Button.X, controlIndex)) return true;

			if (GetButton(Button.RT, controlIndex) || GetButton(Button.LT, controlIndex) || 
			    GetButton(Button.Back, controlIndex) || GetButton(Button.Start, controlIndex) || 
			    GetButton(Button.RS, controlIndex) || GetButton(Button.LS, controlIndex)) return true;

			if (GetButton(Button.RB, controlIndex) || GetButton(Button.LB, controlIndex) || 
			    GetAxis(Axis.LS, controlIndex, false) != Vector2.zero || 
			    GetAxis(Axis.RS, controlIndex, false) != Vector2.zero || 
			    GetAxis(Axis.Dpad, controlIndex, false) != Vector2.zero) return true;
			
			return false;
		}
	}

	/// <summary>
	/// Snapshot with every button off and every axis zero by default. GetState fills it, and its
	/// D-pad booleans mirror the signs of dPadAxis.
	/// </summary>
	public class GamepadState
	{
		public bool A = false;
		public bool B = false;
		public bool X = false;
		public bool Y = false;
		public bool RB = false;
		public bool LB = false;
		public bool Left = false;
		public bool Right = false;
		public bool Up = false;
		public bool Down = false;
		public bool Back = false;
		public bool Start = false;
		public bool LS = false;
		public bool RS = false;
		public bool RT = false;
		public bool LT = false;
		public Vector2 LSAxis = Vector2.zero;
		public Vector2 RSAxis = Vector2.zero;
		public Vector2 dPadAxis = Vector2.zero;
	}
}
