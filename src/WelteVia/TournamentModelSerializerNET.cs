/*
 * Converts a TournamentModel to and from a uLink.BitStream and verifies the round trip with an
 * NUnit test. The version byte comes first and there is no base-class block. BitStreamDeserializer
 * reads that byte, then BitStreamDeserializer1 reads the fields in writer order and builds the
 * model. Field order is the only contract between the two sides.
 */
using System;
using System.Xml.Serialization;

using NUnit.Framework;
using uLink;
using UnityEngine;
using Object = System.Object;
using BitStream = uLink.BitStream;

namespace WelteVia
{
  [TestFixture]
  public class TournamentModelSerializerNET
  {
    /// <summary>
    /// Leading version byte. A change to the field layout needs a new value and a reader for it.
    /// </summary>
    private const byte V = 1;

    public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
    {
      var model = (TournamentModel) instance;

      stream.WriteByte(V);
      
      // Text fields use the stream's plain WriteString, while the hull lists below go through
      // SerializerNET's Safe array helpers.
      stream.WriteString(model.name);
      stream.WriteString(model.description);
      stream.WriteString(model.logoPath);
      stream.WriteDateTime(model.starts);
      stream.WriteDateTime(model.ends);

      // The enum travels as its underlying int. The reader casts it back without checking, so an
      // unknown number yields an enum value with no named member.
      stream.WriteInt32((int)model.scoringMethod);

      stream.WriteInt32(model.minDeathsForRank);
      stream.WriteInt32(model.minGamesForRank);

      SerializerNET.WriteStringsSafe(stream, model.availableHulls);
      SerializerNET.WriteStringsSafe(stream, model.prizeHuls);
      stream.WriteInt32(model.prizes);
      stream.WriteBoolean(model.limitHulls);
    }

    /// <summary>
    /// Returns TournamentModel directly and throws UnityException for any version other than V.
    /// </summary>
    public static TournamentModel BitStreamDeserializer(BitStream stream, params object[] args)
    {
      byte ver = stream.ReadByte();
      if (ver == V)
      {
        return BitStreamDeserializer1(stream);
      }

      throw new UnityException("Unknown version " + ver);
    }


    private static TournamentModel BitStreamDeserializer1(BitStream stream)
    {
      var model = new TournamentModel();
      model.name = stream.ReadString();
      model.description = stream.ReadString();
      model.logoPath = stream.ReadString();
      model.starts = stream.ReadDateTime();
      model.ends = stream.ReadDateTime();

      model.scoringMethod = (TournamentModel.ScoringMethod)stream.ReadInt32();
      model.minDeathsForRank = stream.ReadInt32();
      model.minGamesForRank = stream.ReadInt32();

      model.availableHulls = SerializerNET.ReadStringsSafe(stream);
      model.prizeHuls = SerializerNET.ReadStringsSafe(stream);
      model.prizes = stream.ReadInt32();
      model.limitHulls = stream.ReadBoolean();
      return model;
    }


    [Test]
    public static void DataTest()
    {
      var expected1 = new TournamentModel();
      expected1.name = "name";
      expected1.description = "descriptoin";
      expected1.logoPath = "logo";
      // Dates count from DateTime's default (year 1), so starts and ends are one and two days past
      // it.
      expected1.starts = new DateTime().AddDays(1);
      expected1.ends = new DateTime().AddDays(2);
      expected1.scoringMethod = TournamentModel.ScoringMethod.KillWinRatio;
      expected1.minDeathsForRank = 5;
      expected1.minGamesForRank = 6;
      expected1.availableHulls = new[] {"H1", "H2"};
      expected1.prizeHuls = new[] {"H3", "H4"};
      expected1.prizes = 10;
      expected1.limitHulls = false;
      
      var s = new BitStream(true);
      BitStreamSerializer(s, expected1);

      var d = new BitStream(s._data, true);
      var actual1 = BitStreamDeserializer(d);

      Assert.AreEqual(actual1.name, expected1.name);
      Assert.AreEqual(actual1.description, expected1.description);
      Assert.AreEqual(actual1.logoPath, expected1.logoPath);
      Assert.AreEqual(actual1.starts, expected1.starts);
      Assert.AreEqual(actual1.ends, expected1.ends);
      Assert.AreEqual(actual1.scoringMethod, expected1.scoringMethod);
      Assert.AreEqual(actual1.minDeathsForRank, expected1.minDeathsForRank);
      Assert.AreEqual(actual1.minGamesForRank, expected1.minGamesForRank);
      // NUnit compares these arrays element by element, so {"H1","H2"} matches a freshly read
      // copy.
      Assert.AreEqual(actual1.availableHulls, expected1.availableHulls);
      Assert.AreEqual(actual1.prizeHuls, expected1.prizeHuls);
      Assert.AreEqual(actual1.prizes, expected1.prizes);
      Assert.AreEqual(actual1.limitHulls, expected1.limitHulls);
      
      Assert.AreEqual(actual1.ToString(), expected1.ToString());
    }
  }
}
