/*
 * Checks rules that need no scene: mood selection, decay over time, ordinal positions, string
 * capitalisation and tint JSON. Emotions are built from 0 to 100 integers in JSON and read back as
 * 0 to 1 fractions. _away simulates a long absence by rewriting the saved timestamp.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml;
using Model;
using SimpleJSON;
using UnityEngine;
using Utils;
using Xunit;

namespace Tests {
	public class RulesTests {
		private static Emotions _emotions(int happiness, int hungriness, int cleanliness, int sleepiness) {
			Emotions emotions = new Emotions();
			// The JSON gives each stat from 0 to 100; for example, 100 is read back as 1.0.
			emotions.update(JSON.Parse("{\"happiness\":" + happiness + ",\"hungriness\":" + hungriness + ",\"cleanliness\":" + cleanliness + ",\"sleepiness\":" + sleepiness + "}"));
			return emotions;
		}

		/// <summary>
		/// Rows are ordered so that earlier moods win. For example, 10, 10, 10, 50 is miserable
		/// rather than stinky, although cleanliness is also low.
		/// </summary>
		[Theory]
		[InlineData(10, 10, 10, 50, Moods.MISERABLE, Expression.Sad)]
		[InlineData(50, 50, 10, 50, Moods.STINKY, Expression.Sad)]
		[InlineData(50, 30, 50, 50, Moods.HUNGRY, Expression.Sad)]
		[InlineData(50, 10, 50, 50, Moods.STARVING, Expression.Sad)]
		[InlineData(10, 50, 50, 50, Moods.BORED, Expression.Neutral)]
		[InlineData(95, 50, 50, 80, Moods.EXCITED, Expression.Excited)]
		[InlineData(80, 50, 50, 95, Moods.ENERGETIC, Expression.Excited)]
		[InlineData(50, 50, 50, 10, Moods.SLEEPY, Expression.Neutral)]
		[InlineData(10, 50, 50, 10, Moods.SAD, Expression.Sad)]
		[InlineData(50, 50, 50, 50, Moods.CONTENT, Expression.Happy)]
		[InlineData(80, 50, 50, 50, Moods.HAPPY, Expression.Happy)]
		public void moodsAreCheckedInOrderAndGiveTheFace(int happiness, int hungriness, int cleanliness, int sleepiness, string mood, Expression face) {
			Emotions emotions = _emotions(happiness, hungriness, cleanliness, sleepiness);
			Assert.Equal(mood, emotions.mood);
			Assert.Equal(face, emotions.expression);
		}

		/// <summary>
		/// The emotions as the pets are saved and loaded, with their clock set back by that many hours.
		/// </summary>
		private static Emotions _away(Emotions emotions, double hours) {
			// Serializes, moves the _timestamp element back by the given number of hours, and
			// deserializes. The regex depends on that element name in the DataContract XML.
			DataContractSerializer serializer = new DataContractSerializer(typeof(Emotions));
			StringWriter text = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(text)) {
				serializer.WriteObject(writer, emotions);
			}
			// RoundtripKind keeps the local offset, so the deserialized time is the intended
			// number of hours ago.
			string then = XmlConvert.ToString(DateTime.Now.AddHours(-hours), XmlDateTimeSerializationMode.RoundtripKind);
			string saved = Regex.Replace(text.ToString(), "<_timestamp>[^<]*</_timestamp>", "<_timestamp>" + then + "</_timestamp>");
			using (XmlReader reader = XmlReader.Create(new StringReader(saved))) {
				return (Emotions)serializer.ReadObject(reader);
			}
		}

		[Fact]
		public void statsDecayWithTimeAwayUpToADayAndStayBetweenZeroAndOne() {
			Emotions emotions = _emotions(100, 100, 100, 100);
			emotions.login();
			Assert.Equal(1f, emotions.happiness, 3);

			// Twelve hours away costs 0.4 happiness, 0.25 hunger and 0.5 cleanliness.
			emotions = _away(emotions, 12);
			emotions.login();
			Assert.Equal(0.6f, emotions.happiness, 3);
			Assert.Equal(0.75f, emotions.hungriness, 3);
			Assert.Equal(0.5f, emotions.cleanliness, 3);

			// Forty-eight hours gives the same result as a full day: 1 − 0.8 = 0.2, 1 − 0.5 = 0.5,
			// and 1 − 1 = 0 for cleanliness. Decay stops at 24 hours and is clamped at zero.
			emotions = _away(_emotions(100, 100, 100, 100), 48);
			emotions.login();
			Assert.Equal(0.2f, emotions.happiness, 3);
			Assert.Equal(0.5f, emotions.hungriness, 3);
			Assert.Equal(0f, emotions.cleanliness, 3);

			// A second login straight away takes nothing more, since the clock was reset by the
			// first.
			emotions.login();
			Assert.Equal(0.2f, emotions.happiness, 3);

			// Hunger 0.5 plus 0.9 is capped at 1, and cleaning adds 0.25 to zero.
			emotions.eat(0.9f);
			emotions.clean();
			Assert.Equal(1f, emotions.hungriness, 3);
			Assert.Equal(0.25f, emotions.cleanliness, 3);
		}

		[Theory]
		[InlineData(1, "1st")]
		[InlineData(2, "2nd")]
		[InlineData(3, "3rd")]
		[InlineData(11, "11th")]
		[InlineData(12, "12th")]
		[InlineData(22, "22nd")]
		[InlineData(112, "112th")]
		[InlineData(101, "101st")]
		public void positionsTakeTheirEnding(int position, string text) {
			Assert.Equal(text, StringUtils.FormatPosition(position));
		}

		[Fact]
		public void capitalizeIsTheStringExtension() {
			Assert.Equal("Bear", "bear".Capitalize());
			// Empty input throws rather than returning an empty string.
			Assert.Throws<System.ArgumentException>(() => "".Capitalize());
		}

		[Fact]
		public void tintsGoThroughJsonAndDefaultWithoutData() {
			Tint tint = new Tint();
			tint.main = new Color(1f, 0.5f, 0f);
			JSONNode json = JSON.Parse(tint.toJson().ToString());
			// 0.5 × 255 = 127.5, which is written as 80 hex.
			Assert.Equal("FF8000", (string)json["main"]);

			Tint back = new Tint(json);
			// 128/255 is about 0.502, which is why the check uses two decimal places.
			Assert.Equal(1f, back.main.r, 2);
			Assert.Equal(0.5f, back.main.g, 2);
			Assert.Equal(new Tint().alt, back.alt);
			// A null node gives the same default colours as the parameterless constructor.
			Assert.Equal(new Tint().main, new Tint((JSONNode)null).main);
		}
	}
}
