using RoR2;
using UnityEngine;

namespace MystMod.Modules
{
    internal static class Skins
    {
        /// <summary>
        /// Builds a skin from the model's current renderers. The renderer array is copied, so later
        /// changes to the model's own infos do not reach the skin. It starts with no mesh
        /// replacements; the caller sets them. mainRenderer is not stored, the skin reaches every
        /// renderer through rendererInfos.
        /// </summary>
        internal static SkinDef CreateSkinDef(string skinName, Sprite skinIcon, CharacterModel.RendererInfo[] rendererInfos, SkinnedMeshRenderer mainRenderer, GameObject root)
        {
            SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
            skinDef.name = skinName;
            // The skin name doubles as its token, e.g. "VALRODOR_MYST_BODY_DEFAULT_SKIN_NAME".
            skinDef.nameToken = skinName;
            skinDef.icon = skinIcon;
            skinDef.rootObject = root;
            skinDef.rendererInfos = (CharacterModel.RendererInfo[])rendererInfos.Clone();
            skinDef.meshReplacements = new SkinDef.MeshReplacement[0];

            return skinDef;
        }
    }
}
