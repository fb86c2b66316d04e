/*
 * Covers the utility helpers: analytics provider lookup, the Util assert helpers, Benchmark,
 * string compression, console forwarding through DebugLogWriter, and DockyardEvent firing and
 * buffering. Each test works on its own objects or on static hooks. Any static hooks a test
 * attaches are undone in that test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using Oxford.Util;
using Xunit;
using Assert = Xunit.Assert;

namespace Oxford.Tests
{
	public class UtilTests
	{
		[Fact]
		public void AnalyticsFindsTheProviderAndRefusesASecond()
		{
			Assert.IsType<ConsoleAnalytics>(Analytics.Instance);
			// A ConsoleAnalytics provider is already in place, so registering another throws
			// InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => Analytics.RegisterAnalyticsProvider<ConsoleAnalytics>());
		}

		[Fact]
		public void AssertThrowsOnlyOnAFailedCheck()
		{
			Util.Assert.True(true);
			Util.Assert.Equal(DayOfWeek.Monday, DayOfWeek.Monday);
			// The failure message is "Value was null: " followed by the given description.
			var failure = Assert.Throws<AssertException>(() => Util.Assert.NotNull(null, "the hero"));
			Assert.Equal("Value was null: the hero", failure.Message);
			Assert.Throws<AssertException>(() => Util.Assert.Equal(1, 2));
			Assert.Throws<AssertException>(() => Util.Assert.False(true));
		}

		[Fact]
		public void BenchmarkRecordsEachMeasurement()
		{
			var benchmark = new Benchmark();
			benchmark.Start("load");
			// Starting while a measurement runs throws, and so does ending when none runs. One
			// result named "load" is kept.
			Assert.Throws<AssertException>(() => benchmark.Start("again"));
			benchmark.End();
			Assert.Throws<AssertException>(() => benchmark.End());

			Assert.Equal("load", Assert.Single(benchmark.Results).Message);
			Assert.StartsWith("Total: ", benchmark.LogResults());
			// The log begins with the total and lists each measurement as "name = ".
			Assert.Contains("load = ", benchmark.LogResults());
		}

		[Fact]
		public void CompressionRoundTrips()
		{
			var text = new string('a', 500) + " gold ü";
			var compressed = Compression.Compress(text);

			// 500 repeated characters compress below the text's length, and the non-ASCII "ü"
			// survives the round trip. Extract rejects text that is not base64 with
			// FormatException.
			Assert.True(compressed.Length < text.Length);
			Assert.Equal(text, Compression.Extract(compressed));
			Assert.Throws<FormatException>(() => Compression.Extract("not base64!"));
		}

		[Fact]
		public void DebugLogWriterForwardsConsoleOutput()
		{
			var output = new List<string>();
			var errors = new List<string>();
			Action<string> onOut = output.Add;
			Action<string> onError = errors.Add;
			// PrepareEvents replaces the console writers, so the originals are saved and restored
			// in finally, and the static handlers are detached there too.
			TextWriter standardOut = Console.Out, standardError = Console.Error;
			DebugLogWriter.onOut += onOut;
			DebugLogWriter.onError += onError;
			try
			{
				DebugLogWriter.PrepareEvents();
				Console.Write("hello");
				Console.Write((object)5);
				Console.Error.Write("oops");
			}
			finally
			{
				Console.SetOut(standardOut);
				Console.SetError(standardError);
				DebugLogWriter.onOut -= onOut;
				DebugLogWriter.onError -= onError;
			}

			// Each write is forwarded with a "DLL: " prefix, and the boxed 5 arrives as its text.
			Assert.Equal(new[] { "DLL: hello", "DLL: 5" }, output);
			Assert.Equal(new[] { "DLL: oops" }, errors);
		}

		[Fact]
		public void DockyardEventRunsTypedHandlersFirstAndBuffersOnce()
		{
			var calls = new List<string>();
			var single = new DockyardEvent<int>();
			single.StrippedEvent += () => calls.Add("stripped");
			single.Event += value => calls.Add("typed " + value);
			single.Fire(3);
			// Typed handlers run before the parameterless stripped ones.
			Assert.Equal(new[] { "typed 3", "stripped" }, calls);

			var pair = new DockyardEvent<int, string>();
			pair.Event += (a, b) => calls.Add(b + a);
			pair.Buffer(1, "first");
			pair.Buffer(2, "second");
			pair.PushBuffer();
			pair.PushBuffer();
			// Only the latest buffered pair is kept: pushing delivers "second2" once, and the
			// second PushBuffer delivers nothing.
			Assert.Equal("second2", calls[2]);
			Assert.Equal(3, calls.Count);

			pair.Buffer(3, "third");
			pair.Fire(4, "direct");
			pair.PushBuffer();
			// Firing directly discards the pending buffered value, so "third3" is never delivered.
			Assert.Equal("direct4", calls[3]);
			Assert.Equal(4, calls.Count);
		}
	}
}
