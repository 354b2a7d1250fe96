/*
 * Caches one Material per shader name, created on first request from Shader.Find, and destroys
 * every cached material on Dispose. After Dispose the cache is empty, so a later Get creates fresh
 * materials.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        /// <summary>
        /// Returns the same material for repeated names. The name keeps only the text after the
        /// last '/', so Hidden/Blur becomes PostFX - Blur; with no '/' the index is -1 + 1 = 0 and
        /// the full name is used.
        /// </summary>
        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                // Create the material now
                var shader = Shader.Find(shaderName);

                // An unknown name throws and caches nothing, so a later call tries again.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };
                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            // Clean-up handled outside of the Component.OnDestroy cycle, make sure to force destroy
            // everything or you will leak
            var enumerator = m_Materials.GetEnumerator();

            while(enumerator.MoveNext())
            {
                var mat = enumerator.Current.Value;
                GraphicsUtils.Destroy(mat);
            }

            m_Materials.Clear();
        }
    }
}
