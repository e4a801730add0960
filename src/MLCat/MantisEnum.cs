/*
 * Holds extensible-enum entries for two body modes and two oracle actions. RegisterValues creates
 * them by name and sets isReg. UnregisterValues acts only when isReg is set: it unregisters all
 * four entries and clears the flag, so a second call does nothing.
 */
using MoreSlugcats;
using SlugBase.Features;

namespace MLCat
{
    public static class MantisEnum
    {
        public static Player.BodyModeIndex CeilingClimb;
        public static Player.BodyModeIndex BackWallClimb;
        public static SSOracleBehavior.Action MeetMantis_Init;
        public static SSOracleBehavior.Action MeetMantis_Talk;
        public static bool isReg;

        public static void RegisterValues()
        {
            // The true argument registers each name in its enum's list when the entry is created.
            CeilingClimb = new Player.BodyModeIndex("CeilingClimb", true);
            BackWallClimb = new Player.BodyModeIndex("BackWallClimb", true);
            MeetMantis_Init = new SSOracleBehavior.Action("MeetMantis_Init", true);
            MeetMantis_Talk = new SSOracleBehavior.Action("MeetMantis_Talk", true);


            isReg = true;
        }
        public static void UnregisterValues()
        {

            if (isReg)
            {
                CeilingClimb.Unregister();
                BackWallClimb.Unregister();
                MeetMantis_Init.Unregister();
                MeetMantis_Talk.Unregister();
                CeilingClimb = null;
                isReg = false;
            }

        }
    }
}
