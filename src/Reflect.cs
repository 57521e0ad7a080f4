/*
 * Copies, by reflection, each public field of obj1 whose type is a value type or string into the
 * public field of obj2 with the same name, when that field has exactly the same type.
 */
using UnityEngine;
using System;
using System.Reflection;

public class Reflect
{
    #region Static Methods

    public static void CopyValuesAndStrings(object obj1, object obj2)
    {
        Type type1 = obj1.GetType();
        Type type2 = obj2.GetType();

        FieldInfo[] fieldsOfType1 = type1.GetFields();

        foreach (FieldInfo field in fieldsOfType1)
        {
            // Other reference types are skipped, so no object reference ends up shared between the
            // two objects.
            if (field.FieldType.IsValueType || field.FieldType == typeof(string)) 
            {
                FieldInfo fieldForType2 = type2.GetField(field.Name);
                if (fieldForType2 != null && fieldForType2.FieldType == field.FieldType)
                {
                    fieldForType2.SetValue(obj2, field.GetValue(obj1));
                }
            }
        }

    }

    #endregion
}
