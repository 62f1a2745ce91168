/*
 * Converts a PlayerListEntry to and from a uLink BitStream by writing the player, name, colour,
 * team, kills, deaths and connected flag in a fixed order, which the deserializer reads back in
 * that same order. There is no version byte, so adding or moving a field changes the format on
 * both sides at once.
 */
using UnityEngine;
using System;

using uLink;
using Object = UnityEngine.Object;

namespace WelteVia
{
    public class PlayerListEntrySerializerNET
    {
        public static void BitStreamSerializer(uLink.BitStream stream, System.Object instance, params object[] args)
        {
            var model = (PlayerListEntry)instance;

            stream.WriteObject(model.player);
            SerializerNET.WriteStringSafe(stream, model.name);

            // The reader reads the colour only when this flag is true, and the writer always sends
            // true, so the colour is always on the stream.
            stream.WriteBoolean(true);
            stream.WriteObject(model.color);

            stream.WriteInt32(model.team);

            stream.WriteInt32(model.kills);
            stream.WriteInt32(model.deaths);

            stream.WriteBoolean(model.connected);
        }

        public static System.Object BitStreamDeserializer(uLink.BitStream stream, params object[] args)
        {
            var instance = new PlayerListEntry();

            instance.player = (uLink.NetworkPlayer)stream.ReadObject(typeof(uLink.NetworkPlayer).TypeHandle);
            instance.name = SerializerNET.ReadStringSafe(stream);

            // If the flag were false, color would keep the value given by the PlayerListEntry
            // constructor.
            if (stream.ReadBoolean())
                instance.color = (Color)stream.ReadObject(typeof(Color).TypeHandle);

            instance.team = stream.ReadInt32();
            instance.kills = stream.ReadInt32();
            instance.deaths = stream.ReadInt32();
            instance.connected = stream.ReadBoolean();

            return instance;
        }
    }
}
