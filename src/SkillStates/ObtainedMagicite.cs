/*
 * Tracks one owned magicite's level and experience. After magicite is assigned, SetUpMagicite
 * copies that magicite's per-level cost and level cap. grantEXP then spends experience toward the
 * next level and reports whether a level was gained.
 */
using MystMod.Modules;
using MystMod.SkillStates.Myst;
using UnityEngine;

namespace MystMod.SkillStates
{
    public class ObtainedMagicite
    {
        public Magicite magicite = MagiciteDefs.magicites[0];
        public int levelRN = 1;
        public int levelMAX = 5;
        public float EXPtoNextLevel = 1e+08f;
        private float EXPperLevel = 1e+08f;
        /// <summary>
        /// Gains at most one level per call and carries the overshoot. Example: with cost 100 and
        /// 30 left, granting 50 gives -20, the level rises and 80 remains. At levelMAX nothing is
        /// subtracted and false is returned.
        /// </summary>
        public bool grantEXP(float exp)
        {
			if (levelRN < levelMAX)
			{
                EXPtoNextLevel = EXPtoNextLevel - exp;
                if(EXPtoNextLevel <= 0)
                {
                    levelRN++;
                    EXPtoNextLevel = EXPtoNextLevel + EXPperLevel;
                    return true;
                }
			}
            return false;
        }

        public void SetUpMagicite()
		{
            EXPtoNextLevel = magicite.EXPperLevel;
            EXPperLevel = magicite.EXPperLevel;
            levelMAX = magicite.levelMAX;
        }
    }
}
