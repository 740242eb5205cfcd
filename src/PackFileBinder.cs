/*
 * Admits, while a pack file is read, only the types pack files store: the project's own content
 * types, and the system lists and dictionaries (with their comparers and entries) and primitives
 * that hold them. Any other type named in the file stops the read with a SerializationException.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

public class PackFileBinder : SerializationBinder
{
    static readonly string[] SystemTypes =
    {
        "System.Object",
        "System.Collections.Generic.List`1",
        "System.Collections.Generic.Dictionary`2",
        "System.Collections.Generic.KeyValuePair`2",
        "System.Collections.Generic.GenericEqualityComparer`1",
        "System.Collections.Generic.ObjectEqualityComparer`1"
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !Admitted(type))
        {
            throw new SerializationException("A pack file may not hold the type " + typeName + ", " + assemblyName);
        }
        return type;
    }

    static bool Admitted(Type type)
    {
        if (type.IsArray)
        {
            return Admitted(type.GetElementType());
        }
        if (type.IsGenericType && !type.IsGenericTypeDefinition)
        {
            return Admitted(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(Admitted);
        }
        if (type.Assembly == typeof(PackFileBinder).Assembly)
        {
            return true;
        }
        return type.Assembly == typeof(object).Assembly && (type.IsPrimitive || type == typeof(string) || SystemTypes.Contains(type.FullName));
    }
}
