/*
 * Replaces the render settings' skybox with a material loaded through AssetsManager from the
 * "path" parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Game.Tasks
{
    public class SetSkyboxSubTask : AbstractSubTask
    {
        public SetSkyboxSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            string materialPath = TryGetParameterValue<string>("path");
            // A missing or empty path yields null, so the skybox is cleared rather than kept; the
            // path is logged either way.
            Material mat = !String.IsNullOrEmpty(materialPath) ? AssetsManager.Load<Material>(materialPath) : null;
            RenderSettings.skybox = mat;
            Debug.LogFormat("Setskybox {0}", materialPath);
            yield return null;
        }
    }
}
