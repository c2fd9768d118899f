/*
 * Loads and registers the female and male character animations for a party. The enum gives each
 * animation an index, and the string array holds the asset name at that same index. The
 * constructor walks both in step, loading each name through the content manager and adding it to
 * EvAnimationManager.
 */
namespace Evolution.EvGame.EvParty
{
    internal class EvPartyAnimationHelper
    {

        public enum EvPartyAnimationName
        {

            F_CROUCH_THROW = 0,
            F_LOSE_BALL,
            F_LOSE_ROUND,
            F_POSE_1,
            F_POSE_2,
            F_STAND_THROW,
            F_WAIT,
            F_WIN_BALL,
            F_WIN_ROUND,

            M_CROUCH_THROW,
            M_LOSE_BALL,
            M_LOSE_ROUND,
            M_POSE_1,
            M_POSE_2,
            M_STAND_THROW,
            M_WAIT,
            M_WIN_BALL,
            M_WIN_ROUND,

            /// <summary>
            /// Its value is the count of real entries and bounds the loading loop, so new
            /// animations must go before it.
            /// </summary>
            LAST_ENTRY
        }

        /// <summary>
        /// Must list exactly one name per enum entry in the enum's order, because the loop indexes
        /// it by enum value; a shorter array would throw IndexOutOfRangeException.
        /// </summary>
        public static string[] m_animation_names_array = new string[]{
            "AN_F_crouch_throw",
            "AN_F_lose_ball",
            "AN_F_lose_round",
            "AN_F_pose01",
            "AN_F_pose02",
            "AN_F_stand_throw",
            "AN_F_wait",
            "AN_F_win_ball",
            "AN_F_win_round",

            "AN_M_crouch_throw",
            "AN_M_lose_ball",
            "AN_M_lose_round",
            "AN_M_pose01",
            "AN_M_pose02",
            "AN_M_stand_throw",
            "AN_M_wait",
            "AN_M_win_ball",
            "AN_M_win_round" 
        };

        public EvPartyAnimationHelper(Microsoft.Xna.Framework.Content.ContentManager a_content)
        {
            // Clear runs before any Add, so the animations below are added to an emptied manager.
            global::Evolution.EvGraphics.EvAnimationManager.Clear();

            for (int i = 0; i < (int)EvPartyAnimationName.LAST_ENTRY; i++)
            {
                global::Evolution.EvGraphics.EvAnimation l_animation = new global::Evolution.EvGraphics.EvAnimation(
                    m_animation_names_array[i],
                    a_content);
                global::Evolution.EvGraphics.EvAnimationManager.Add(l_animation);

                switch (i)
                {
                    case (int)EvPartyAnimationName.F_CROUCH_THROW:
                    case (int)EvPartyAnimationName.F_LOSE_BALL:
                    case (int)EvPartyAnimationName.F_STAND_THROW:
                    case (int)EvPartyAnimationName.F_WIN_BALL:
                    case (int)EvPartyAnimationName.M_CROUCH_THROW:
                    case (int)EvPartyAnimationName.M_LOSE_BALL:
                    case (int)EvPartyAnimationName.M_STAND_THROW:
                    case (int)EvPartyAnimationName.M_WIN_BALL:
                        break;
                    default:
                        // Throw and per-ball win/lose animations keep their default Loop value;
                        // round results, poses and waiting are set to loop.
                        l_animation.Loop = true;
                        break;
                }

            }
        }

    }

}
