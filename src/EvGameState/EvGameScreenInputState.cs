/*
 * Turns raw gamepad, keyboard and mouse edge events into menu and game commands. Most properties
 * read the gamepad at Evolution.m_default_player_index, OR it with a keyboard key, and so fire
 * from either device. The class keeps no state of its own. Each result depends on
 * EvGamePadsManager, EvKeyboard and EvMouse already holding this frame's "just pressed" data.
 */
using Evolution.EvHelpers;
using Evolution.EvInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
namespace Evolution.EvGameState
{
    public class EvGameScreenInputState
    {
        // supports both the XBOX360 and the Windows OS.
        // (ie: Gamepad and/or Keyboard-Mouse)...

        public bool MenuUp
        {
            // The JustPressed checks report only the frame on which the change happens, so holding
            // Up gives true once. The D-pad and the left stick both count.
            get
            {
                return
                        EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).UpJustPressed ||
                        EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).LeftStickUpJustPressed ||
                        EvKeyboard.IsJustPressed(Keys.Up);
            }
        }

        public bool MenuDown
        {
            get
            {
                return EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).DownJustPressed ||
                       EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).LeftStickDownJustPressed ||
                       EvKeyboard.IsJustPressed(Keys.Down);
            }
        }


        public bool MenuLeft
        {
            get
            {
                return
                        EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).LeftJustPressed ||
                        EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).LeftStickLeftJustPressed ||
                        EvKeyboard.IsJustPressed(Keys.Left);
            }
        }


        public bool MenuRight
        {
            get
            {
                return
                        EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).RightJustPressed ||
                        EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).LeftStickRightJustPressed ||
                        EvKeyboard.IsJustPressed(Keys.Right);
            }
        }


        public bool MenuSelect
        {
            get
            {
                // Start is also one of the PauseGame inputs, so a single Start press makes both
                // MenuSelect and PauseGame true in the same frame.
                return
                    EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).StartJustPressed ||
                    EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).AJustPressed ||
                    EvKeyboard.IsJustPressed(Keys.Enter);
            }
        }


        public bool MenuCancel
        {
            get
            {
                return
                    EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).BackJustPressed ||
                    EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).BJustPressed ||
                    EvKeyboard.IsJustPressed(Keys.Escape);
            }
        }

        public bool MouseClic
        {
            get
            {
                // The two buttons use different edges: the left button counts when it is released,
                // the right button when it is pressed.
                return
                        EvMouse.LeftButtonJustReleased ||
                        EvMouse.RightButtonJustPressed;
            }

        }


        public bool PauseGame
        {
            get
            {
                // This overlaps with MenuSelect (Start) and with MenuCancel (Back and Escape). A
                // screen that polls more than one of these properties sees all of them true from a
                // single press.
                return
                    EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).StartJustPressed ||
                    EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).BackJustPressed ||
                    EvKeyboard.IsJustPressed(Keys.Escape);
            }
        }

        public bool XButtonJustPressed
        {
            get
            {
                // On the keyboard, Space acts as the gamepad's X.
                return
                    EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).XJustPressed ||
                    EvKeyboard.IsJustPressed(Keys.Space);
            }
        }

        public bool YButtonJustPressed
        {
            get
            {
                // Either Control key acts as the gamepad's Y.
                return EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).YJustPressed ||
                       EvKeyboard.IsJustPressed(Keys.LeftControl) ||
                       EvKeyboard.IsJustPressed(Keys.RightControl);
            }
        }

        public bool IsMenuCancel(PlayerIndex a_player_index)
        {
            // Unlike MenuCancel, this takes an explicit player index and ignores the keyboard, so
            // only that player's pad counts.
            return
                EvGamePadsManager.GetGamePad(a_player_index).BackJustPressed ||
                EvGamePadsManager.GetGamePad(a_player_index).BJustPressed;

        }

        public bool IsMenuSelect(PlayerIndex a_player_index)
        {
            return
                EvGamePadsManager.GetGamePad(a_player_index).StartJustPressed ||
                EvGamePadsManager.GetGamePad(a_player_index).AJustPressed;
        }

    }
}
