/*
 * Hand-written protobuf encoding of a ScoringParameters object, one part of a TypeModel subclass
 * whose other Write overloads handle nested Data_Vector3 values and string-to-int dictionary
 * entries. The single method first rejects any subclass, then writes fields 1 to 51 in ascending
 * order to the shared ProtoWriter. Scalars equal to zero or false, and null strings or
 * collections, produce no bytes at all. List and dictionary members become one field header per
 * element, and nested messages are bracketed by StartSubItem and EndSubItem around a call to the
 * matching Write overload.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed partial class PRProtoBufSerializer : TypeModel
{
	/// <summary>
	/// The caller must pass a non-null instance, because GetType on null throws
	/// NullReferenceException before anything is written. An instance whose scalars are all zero or
	/// false, whose strings and collections are all null or empty, encodes as zero bytes. Readers
	/// match fields by number, not position, so a new property needs an unused field number and a
	/// matching branch here.
	/// </summary>
	private static void Write(ScoringParameters parameters, ProtoWriter writer)
	{
		// The comparison is exact, so any derived type fails even though it would satisfy the
		// parameter type. This method only knows the base-class fields, and
		// TypeModel.ThrowUnexpectedSubtype throws before any bytes are written.
		if (parameters.GetType() != typeof(ScoringParameters))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(ScoringParameters), parameters.GetType());
		}
		if (parameters.XpLevelLimits != null)
		{
			// Walking the struct enumerator inside try/finally is what foreach expands to for
			// List<int>, and it avoids boxing the enumerator. Each element is its own field-1
			// varint, not a packed block: [10, 20] becomes 0x08 0x0A 0x08 0x14, where 0x08 is (1
			// << 3) | 0.
			List<int>.Enumerator enumerator = parameters.XpLevelLimits.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					int value = enumerator.Current;
					// An empty list writes nothing here, so a reader cannot tell it apart from a
					// null list. Negative ints are sign-extended to ten varint bytes under the
					// protobuf encoding.
					ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
					ProtoWriter.WriteInt32(value, writer);
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}
		float practiceXpMultiplier = parameters.PracticeXpMultiplier;
		// The test uses float equality, so both 0f and -0f are skipped while NaN, which compares
		// unequal to everything, is written. For 1.5f the output is header 0x15, which is (2 << 3)
		// | 5, then the four little-endian bytes 00 00 C0 3F.
		if (practiceXpMultiplier != 0f)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(practiceXpMultiplier, writer);
		}
		// Fields 3 to 10 repeat the same skip-if-zero, Fixed32 pattern. Each one always takes a
		// one-byte header plus four value bytes.
		float checkpointPositionXpFactor = parameters.CheckpointPositionXpFactor;
		if (checkpointPositionXpFactor != 0f)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(checkpointPositionXpFactor, writer);
		}
		float finishPositionXpFactor = parameters.FinishPositionXpFactor;
		if (finishPositionXpFactor != 0f)
		{
			ProtoWriter.WriteFieldHeader(4, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(finishPositionXpFactor, writer);
		}
		float noDamageXpFactor = parameters.NoDamageXpFactor;
		if (noDamageXpFactor != 0f)
		{
			ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(noDamageXpFactor, writer);
		}
		// The _a and _b coefficients are tested separately, so one can be present and the other
		// absent. An absent coefficient leaves the reader with its own default for that field.
		float linearDistanceToPrice_a = parameters.LinearDistanceToPrice_a;
		if (linearDistanceToPrice_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(6, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearDistanceToPrice_a, writer);
		}
		float linearDistanceToPrice_b = parameters.LinearDistanceToPrice_b;
		if (linearDistanceToPrice_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(7, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearDistanceToPrice_b, writer);
		}
		float distanceUnitScale = parameters.DistanceUnitScale;
		if (distanceUnitScale != 0f)
		{
			ProtoWriter.WriteFieldHeader(8, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(distanceUnitScale, writer);
		}
		float linearDistanceToReward_a = parameters.LinearDistanceToReward_a;
		if (linearDistanceToReward_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(9, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearDistanceToReward_a, writer);
		}
		float linearDistanceToReward_b = parameters.LinearDistanceToReward_b;
		if (linearDistanceToReward_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(10, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearDistanceToReward_b, writer);
		}
		// Int properties use Variant wire type instead of Fixed32. The header for field 11 is (11
		// << 3) | 0 = 0x58, and a value such as 300 follows as 0xAC 0x02.
		int welcomeBackIntervalInS = parameters.WelcomeBackIntervalInS;
		if (welcomeBackIntervalInS != 0)
		{
			ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer);
			ProtoWriter.WriteInt32(welcomeBackIntervalInS, writer);
		}
		int welcomeBackRefillFactor = parameters.WelcomeBackRefillFactor;
		if (welcomeBackRefillFactor != 0)
		{
			ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer);
			ProtoWriter.WriteInt32(welcomeBackRefillFactor, writer);
		}
		float quadXpToRacePrice_a = parameters.QuadXpToRacePrice_a;
		if (quadXpToRacePrice_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(13, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(quadXpToRacePrice_a, writer);
		}
		float quadXpToRacePrice_b = parameters.QuadXpToRacePrice_b;
		if (quadXpToRacePrice_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(14, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(quadXpToRacePrice_b, writer);
		}
		float quadXpToRacePrice_c = parameters.QuadXpToRacePrice_c;
		if (quadXpToRacePrice_c != 0f)
		{
			ProtoWriter.WriteFieldHeader(15, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(quadXpToRacePrice_c, writer);
		}
		// From field 16 upward the header no longer fits in one byte: (16 << 3) | 5 = 133, written
		// as the varint 0x85 0x01.
		float linearXpToRaceRewardFactor_a = parameters.LinearXpToRaceRewardFactor_a;
		if (linearXpToRaceRewardFactor_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(16, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearXpToRaceRewardFactor_a, writer);
		}
		float linearXpToRaceRewardFactor_b = parameters.LinearXpToRaceRewardFactor_b;
		if (linearXpToRaceRewardFactor_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(17, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearXpToRaceRewardFactor_b, writer);
		}
		float linearXpToPracticeReward_a = parameters.LinearXpToPracticeReward_a;
		if (linearXpToPracticeReward_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(18, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearXpToPracticeReward_a, writer);
		}
		float linearXpToPracticeReward_b = parameters.LinearXpToPracticeReward_b;
		if (linearXpToPracticeReward_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(19, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearXpToPracticeReward_b, writer);
		}
		float linearLevelUpReward_a = parameters.LinearLevelUpReward_a;
		if (linearLevelUpReward_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(20, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearLevelUpReward_a, writer);
		}
		float linearLevelUpReward_b = parameters.LinearLevelUpReward_b;
		if (linearLevelUpReward_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(21, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearLevelUpReward_b, writer);
		}
		float quickRacePriceExtra = parameters.QuickRacePriceExtra;
		if (quickRacePriceExtra != 0f)
		{
			ProtoWriter.WriteFieldHeader(22, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(quickRacePriceExtra, writer);
		}
		// Every vector is a length-delimited nested message under field 23, so the list order is
		// kept and each element repeats the header.
		if (parameters.TimeToRatingMap != null)
		{
			List<Data_Vector3>.Enumerator enumerator2 = parameters.TimeToRatingMap.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					Data_Vector3 vector = enumerator2.Current;
					ProtoWriter.WriteFieldHeader(23, WireType.String, writer);
					// The token returned by StartSubItem must reach the matching EndSubItem, which
					// finishes the length prefix of the nested message. Writing another field
					// between the two calls would place it inside the vector's message.
					SubItemToken vectorToken = ProtoWriter.StartSubItem(vector, writer);
					PRProtoBufSerializer.Write(vector, writer);
					ProtoWriter.EndSubItem(vectorToken, writer);
				}
			}
			finally
			{
				enumerator2.Dispose();
			}
		}
		if (parameters.RacePrices != null)
		{
			// The dictionary goes out as repeated entry messages under field 24, in the order the
			// Dictionary enumerates. Dictionary does not guarantee that order, so two equal
			// dictionaries can encode to different bytes.
			Dictionary<string, int>.Enumerator enumerator3 = parameters.RacePrices.GetEnumerator();
			try
			{
				while (enumerator3.MoveNext())
				{
					KeyValuePair<string, int> racePrice = enumerator3.Current;
					ProtoWriter.WriteFieldHeader(24, WireType.String, writer);
					// StartSubItem receives null here, whereas the vector loop passes its
					// instance. The entry is still framed and closed the same way through the
					// token.
					SubItemToken token = ProtoWriter.StartSubItem(null, writer);
					PRProtoBufSerializer.Write(racePrice, writer);
					ProtoWriter.EndSubItem(token, writer);
				}
			}
			finally
			{
				enumerator3.Dispose();
			}
		}
		if (parameters.PlanetPrices != null)
		{
			// Field 25 has the same shape as field 24: one length-delimited entry message per
			// key-value pair.
			Dictionary<string, int>.Enumerator enumerator4 = parameters.PlanetPrices.GetEnumerator();
			try
			{
				while (enumerator4.MoveNext())
				{
					KeyValuePair<string, int> planetPrice = enumerator4.Current;
					ProtoWriter.WriteFieldHeader(25, WireType.String, writer);
					SubItemToken token2 = ProtoWriter.StartSubItem(null, writer);
					PRProtoBufSerializer.Write(planetPrice, writer);
					ProtoWriter.EndSubItem(token2, writer);
				}
			}
			finally
			{
				enumerator4.Dispose();
			}
		}
		float linearRaceOrderToRacePrice_a = parameters.LinearRaceOrderToRacePrice_a;
		if (linearRaceOrderToRacePrice_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(26, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearRaceOrderToRacePrice_a, writer);
		}
		float linearRaceOrderToRacePrice_b = parameters.LinearRaceOrderToRacePrice_b;
		if (linearRaceOrderToRacePrice_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(27, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearRaceOrderToRacePrice_b, writer);
		}
		// Long properties go through WriteInt64 as varints. The header for field 28 is (28 << 3) |
		// 0 = 224, written as 0xE0 0x01.
		long dailyChallengeIntervalInS = parameters.DailyChallengeIntervalInS;
		if (dailyChallengeIntervalInS != 0L)
		{
			ProtoWriter.WriteFieldHeader(28, WireType.Variant, writer);
			ProtoWriter.WriteInt64(dailyChallengeIntervalInS, writer);
		}
		float linearXpToDailyChallengeRaceRewardFactor_a = parameters.LinearXpToDailyChallengeRaceRewardFactor_a;
		if (linearXpToDailyChallengeRaceRewardFactor_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(29, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearXpToDailyChallengeRaceRewardFactor_a, writer);
		}
		float linearXpToDailyChallengeRaceRewardFactor_b = parameters.LinearXpToDailyChallengeRaceRewardFactor_b;
		if (linearXpToDailyChallengeRaceRewardFactor_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(30, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearXpToDailyChallengeRaceRewardFactor_b, writer);
		}
		// Fields 31 and 32 follow the same long-varint rule, with a zero value skipped.
		long dailyChallengeTimeSpanInS = parameters.DailyChallengeTimeSpanInS;
		if (dailyChallengeTimeSpanInS != 0L)
		{
			ProtoWriter.WriteFieldHeader(31, WireType.Variant, writer);
			ProtoWriter.WriteInt64(dailyChallengeTimeSpanInS, writer);
		}
		long interstitialIntervalInS = parameters.InterstitialIntervalInS;
		if (interstitialIntervalInS != 0L)
		{
			ProtoWriter.WriteFieldHeader(32, WireType.Variant, writer);
			ProtoWriter.WriteInt64(interstitialIntervalInS, writer);
		}
		// Field 33 goes back to the Fixed32 float pattern.
		float hardHitThreshold = parameters.HardHitThreshold;
		if (hardHitThreshold != 0f)
		{
			ProtoWriter.WriteFieldHeader(33, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(hardHitThreshold, writer);
		}
		if (parameters.IAPBundles != null)
		{
			// Field 34 is the third dictionary encoded as repeated entry messages, with the same
			// order caveat as fields 24 and 25.
			Dictionary<string, int>.Enumerator enumerator5 = parameters.IAPBundles.GetEnumerator();
			try
			{
				while (enumerator5.MoveNext())
				{
					KeyValuePair<string, int> bundle = enumerator5.Current;
					ProtoWriter.WriteFieldHeader(34, WireType.String, writer);
					SubItemToken token3 = ProtoWriter.StartSubItem(null, writer);
					PRProtoBufSerializer.Write(bundle, writer);
					ProtoWriter.EndSubItem(token3, writer);
				}
			}
			finally
			{
				enumerator5.Dispose();
			}
		}
		float videoAdRewardMultiplier = parameters.VideoAdRewardMultiplier;
		if (videoAdRewardMultiplier != 0f)
		{
			ProtoWriter.WriteFieldHeader(35, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(videoAdRewardMultiplier, writer);
		}
		// A bool is written only when true, as a varint 1 after the header. False is expressed by
		// leaving the field out.
		bool sortVideoFirst = parameters.SortVideoFirst;
		if (sortVideoFirst)
		{
			ProtoWriter.WriteFieldHeader(36, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(sortVideoFirst, writer);
		}
		bool sortIAPAsceding = parameters.SortIAPAsceding;
		if (sortIAPAsceding)
		{
			ProtoWriter.WriteFieldHeader(37, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(sortIAPAsceding, writer);
		}
		// Although the name suggests a limit on race order, the value is stored and encoded as a
		// four-byte float, not an integer.
		float freeRacesOrderLimit = parameters.FreeRacesOrderLimit;
		if (freeRacesOrderLimit != 0f)
		{
			ProtoWriter.WriteFieldHeader(38, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(freeRacesOrderLimit, writer);
		}
		// Fields 39 to 44 are three more _a/_b float pairs, each half written independently and
		// skipped when zero.
		float linearChallengeRewardRelativeFinishFactor_a = parameters.LinearChallengeRewardRelativeFinishFactor_a;
		if (linearChallengeRewardRelativeFinishFactor_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(39, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearChallengeRewardRelativeFinishFactor_a, writer);
		}
		float linearChallengeRewardRelativeFinishFactor_b = parameters.LinearChallengeRewardRelativeFinishFactor_b;
		if (linearChallengeRewardRelativeFinishFactor_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(40, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearChallengeRewardRelativeFinishFactor_b, writer);
		}
		float linearRaceRewardRelativeFinishFactor_a = parameters.LinearRaceRewardRelativeFinishFactor_a;
		if (linearRaceRewardRelativeFinishFactor_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(41, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearRaceRewardRelativeFinishFactor_a, writer);
		}
		float linearRaceRewardRelativeFinishFactor_b = parameters.LinearRaceRewardRelativeFinishFactor_b;
		if (linearRaceRewardRelativeFinishFactor_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(42, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearRaceRewardRelativeFinishFactor_b, writer);
		}
		float linearCupRewardRelativeFinishFactor_a = parameters.LinearCupRewardRelativeFinishFactor_a;
		if (linearCupRewardRelativeFinishFactor_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(43, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearCupRewardRelativeFinishFactor_a, writer);
		}
		float linearCupRewardRelativeFinishFactor_b = parameters.LinearCupRewardRelativeFinishFactor_b;
		if (linearCupRewardRelativeFinishFactor_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(44, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearCupRewardRelativeFinishFactor_b, writer);
		}
		bool showBannerAds = parameters.ShowBannerAds;
		if (showBannerAds)
		{
			ProtoWriter.WriteFieldHeader(45, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(showBannerAds, writer);
		}
		// Only null is skipped here; any other string is written length-prefixed in UTF-8 under
		// field 46.
		string featuredRace = parameters.FeaturedRace;
		if (featuredRace != null)
		{
			ProtoWriter.WriteFieldHeader(46, WireType.String, writer);
			ProtoWriter.WriteString(featuredRace, writer);
		}
		// Fields 47 to 50 are two more independent _a/_b float pairs.
		float linearFinishingPosToDriverPoints_a = parameters.LinearFinishingPosToDriverPoints_a;
		if (linearFinishingPosToDriverPoints_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(47, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearFinishingPosToDriverPoints_a, writer);
		}
		float linearFinishingPosToDriverPoints_b = parameters.LinearFinishingPosToDriverPoints_b;
		if (linearFinishingPosToDriverPoints_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(48, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearFinishingPosToDriverPoints_b, writer);
		}
		float linearRatingToDriverPointsFactor_a = parameters.LinearRatingToDriverPointsFactor_a;
		if (linearRatingToDriverPointsFactor_a != 0f)
		{
			ProtoWriter.WriteFieldHeader(49, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearRatingToDriverPointsFactor_a, writer);
		}
		float linearRatingToDriverPointsFactor_b = parameters.LinearRatingToDriverPointsFactor_b;
		if (linearRatingToDriverPointsFactor_b != 0f)
		{
			ProtoWriter.WriteFieldHeader(50, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(linearRatingToDriverPointsFactor_b, writer);
		}
		// Field 51 is the highest number and is written last. Its header (51 << 3) | 0 = 408 takes
		// two bytes, 0x98 0x03.
		int careerUnlockXPLevel = parameters.CareerUnlockXPLevel;
		if (careerUnlockXPLevel != 0)
		{
			ProtoWriter.WriteFieldHeader(51, WireType.Variant, writer);
			ProtoWriter.WriteInt32(careerUnlockXPLevel, writer);
		}
	}
}
