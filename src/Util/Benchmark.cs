using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Oxford.Util
{
	public class Benchmark
	{
		string currentMessage;
		bool benchmarking;

		Stopwatch timer;
		List<BenchmarkResult> results;

		public Benchmark()
		{
			results = new List<BenchmarkResult>();
			timer = new Stopwatch();
		}

		public List<BenchmarkResult> Results
		{
			get
			{
				// Returns a copy, so callers can't change the recorded list.
				return results.ToList();
			}
		}

		public void Start(string message)
		{
			// One measurement at a time; starting again before End throws AssertException.
			Assert.False(benchmarking, "Already benchmarking " + currentMessage);
			benchmarking = true;
			currentMessage = message;
			timer.Start();
		}

		public void End()
		{
			// Stopped before the assertion so its cost isn't timed; Reset afterwards so the next
			// Start counts from zero instead of resuming.
			timer.Stop();
			Assert.True(benchmarking, "Not yet benchmarking");
			benchmarking = false;
			results.Add(new BenchmarkResult(timer.Elapsed.TotalMilliseconds, currentMessage));
			timer.Reset();
		}

		public string LogResults()
		{
			var builder = new StringBuilder();
			// Example: results of 1.5 and 2.25 ms print as "Total: 3.750ms".
			var total = Results.Select(r => r.Time).Sum();

			builder.Append("Total: ");
			builder.Append(total.ToString("F3"));
			builder.AppendLine("ms");

			foreach(var r in Results) {
				builder.Append(r.Message);
				builder.Append(" = ");
				builder.Append(r.Time.ToString("F3"));
				builder.AppendLine("ms");
			}

			return builder.ToString();
		}
	}

	public class BenchmarkResult
	{
		public double Time { get; private set; }
		public string Message { get; private set; }

		public BenchmarkResult(double time, string message)
		{
			Time = time;
			Message = message;
		}
	}
}
