/*
 * Holds one shader property's name, ID, type code and float or vector value.
 */
using System;
using UnityEngine;

public class ShaderProperty
{
    public String name;
    public Int32 propertyID;
    public Int32 type;
    public float floatVal;
    public Vector4 vec4Val;
}
