/*
 * On wake, reassigns each child mesh renderer's shader to the one found under the same name,
 * logging any exception instead of throwing it.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class ApplyShader : MonoBehaviour{
    private MeshRenderer[] meshRenderers;
    private String[] shaders;
    void Awake()
    {
        try
        {
            meshRenderers = GetComponentsInChildren<MeshRenderer>();
            shaders = new String[meshRenderers.Length];
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                shaders[i] = meshRenderers[i].material.shader.name;
            }
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                // All names are read before any shader is replaced, and Shader.Find gives null
                // when no loaded shader has that name.
                meshRenderers[i].sharedMaterial.shader = Shader.Find(shaders[i]);
            }
            meshRenderers = null;
            shaders = null;
        }
        catch (Exception e) { Debug.LogException(e); }
    }
}
