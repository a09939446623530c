/*
 * Writes a DataState to a file with BinaryFormatter and reads it back. On load, a binder limits
 * the stream to the DataState and SaveData types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SerializatorBinary
{
    public static void SaveBinary(DataState state, string dataPath)
    {
        var binaryFormatter = new BinaryFormatter();
        // FileMode.Create replaces any existing file, so each save rewrites the whole profile.
        var fileStream = new FileStream(dataPath, FileMode.Create);

        binaryFormatter.Serialize(fileStream, state);
        fileStream.Close();
    }

    public static DataState LoadBinary(string dataPath)
    {
        var binaryFormatter = new BinaryFormatter();
        binaryFormatter.Binder = new DataStateBinder();
        // FileMode.Open throws if the file does not exist.
        using var fileStream = new FileStream(dataPath, FileMode.Open);

        return (DataState)binaryFormatter.Deserialize(fileStream);
    }

    private sealed class DataStateBinder : SerializationBinder
    {
        private static readonly Type[] allowedTypes =
        {
            typeof(DataState), typeof(SaveData), typeof(List<SaveData>), typeof(SaveData[])
        };

        /// <summary>
        /// Matches on the full type name alone and ignores assemblyName. Any name outside the list
        /// aborts deserialization with a SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type allowedType in allowedTypes)
            {
                if (allowedType.FullName == typeName)
                    return allowedType;
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
