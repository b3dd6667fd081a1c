using UnityEngine;

namespace MystMod.Modules
{
    /// <summary>
    /// The values Prefabs.CreatePrefab writes onto the cloned body. Everything the class does not
    /// name keeps the base body's value. bodyName repeats the name CreatePrefab is given.
    /// </summary>
    internal class BodyInfo
    {
        public string bodyName = "";
        public string bodyNameToken = "";
        public string subtitleNameToken = "";

        public Color bodyColor = Color.white;
        public Texture characterPortrait;
        public GameObject crosshair;
        public GameObject podPrefab;

        public float maxHealth = 100f;
        public float healthGrowth = 2f;
        public float healthRegen = 0f;
        public float damage = 12f;
        public float armor = 0f;
        public float armorGrowth = 0f;
        public int jumpCount = 1;
    }

    /// <summary>
    /// One renderer of the model, found by its name in the model's ChildLocator, and the material
    /// it starts with.
    /// </summary>
    internal class CustomRendererInfo
    {
        public string childName;
        public Material material;
    }
}
