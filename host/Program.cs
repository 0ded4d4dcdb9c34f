// The start: runs the frame loop at a steady rate, feeds terminal keys to Input and shows what OnGUI draws.
using System.Diagnostics;
using System.Text;

namespace Host
{
	public static class Program
	{
		const float Step = 1f / 30f;
		// A terminal reports presses, not releases: a key counts as held this long after its last press.
		const double Hold = 0.15;

		static readonly Dictionary<ConsoleKey, KeyCode> keys = new Dictionary<ConsoleKey, KeyCode>
		{
			{ ConsoleKey.Enter, KeyCode.Return }, { ConsoleKey.Backspace, KeyCode.Backspace }, { ConsoleKey.Escape, KeyCode.Escape },
			{ ConsoleKey.P, KeyCode.P }, { ConsoleKey.X, KeyCode.X }, { ConsoleKey.Y, KeyCode.Y }, { ConsoleKey.Spacebar, KeyCode.Space },
			{ ConsoleKey.LeftArrow, KeyCode.LeftArrow }, { ConsoleKey.RightArrow, KeyCode.RightArrow },
			{ ConsoleKey.UpArrow, KeyCode.UpArrow }, { ConsoleKey.DownArrow, KeyCode.DownArrow },
			{ ConsoleKey.W, KeyCode.W }, { ConsoleKey.A, KeyCode.A }, { ConsoleKey.S, KeyCode.S }, { ConsoleKey.D, KeyCode.D },
			// Stand-ins for what a terminal cannot report: mouse buttons, Shift and Ctrl.
			{ ConsoleKey.J, KeyCode.Mouse0 }, { ConsoleKey.K, KeyCode.Mouse1 }, { ConsoleKey.L, KeyCode.Mouse2 },
			{ ConsoleKey.H, KeyCode.LeftShift }, { ConsoleKey.G, KeyCode.LeftControl },
		};

		// Stand-ins for mouse motion and the scroll wheel: x, y, scroll per press.
		static readonly Dictionary<ConsoleKey, Vector3> mouse = new Dictionary<ConsoleKey, Vector3>
		{
			{ ConsoleKey.Q, new Vector3(-10, 0, 0) }, { ConsoleKey.E, new Vector3(10, 0, 0) },
			{ ConsoleKey.R, new Vector3(0, 10, 0) }, { ConsoleKey.F, new Vector3(0, -10, 0) },
			{ ConsoleKey.Z, new Vector3(0, 0, 10) }, { ConsoleKey.C, new Vector3(0, 0, -10) },
		};

		public static void Main()
		{
			Game.Load();
			Engine.LoadScene("PKScene");
			Dictionary<KeyCode, double> held = new Dictionary<KeyCode, double>();
			Stopwatch clock = Stopwatch.StartNew();
			string shown = null;
			Console.Clear();
			Console.Write("\x1b[?25l");
			while (!Engine.quitRequested)
			{
				double now = clock.Elapsed.TotalSeconds;
				while (!Console.IsInputRedirected && Console.KeyAvailable)
				{
					ConsoleKey k = Console.ReadKey(true).Key;
					KeyCode code;
					Vector3 m;
					if (keys.TryGetValue(k, out code)) held[code] = now + Hold;
					if (mouse.TryGetValue(k, out m)) Input.MoveMouse(m.x, m.y, m.z);
				}
				foreach (KeyCode code in held.Keys.ToArray())
				{
					Input.SetKey(code, held[code] > now);
					if (held[code] <= now) held.Remove(code);
				}
				Engine.Frame(Step);
				string screen = Draw();
				if (screen != shown) { Console.Write("\x1b[2J\x1b[H" + screen); shown = screen; }
				double wait = now + Step - clock.Elapsed.TotalSeconds;
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			Console.Write("\x1b[0m\x1b[?25h\x1b[2J\x1b[H");
		}

		// Each FontStyle's terminal look: Normal, Bold, Italic, and the selected BoldAndItalic in reverse.
		static readonly string[] marks = { "", "\x1b[1m", "\x1b[3m", "\x1b[1;7m" };

		// Each label at its place on a terminal grid, in its style's look.
		static string Draw()
		{
			int cols = Console.IsOutputRedirected ? 100 : Console.WindowWidth, rows = Console.IsOutputRedirected ? 30 : Console.WindowHeight;
			StringBuilder s = new StringBuilder();
			foreach (GUIRecord r in GUI.drawn)
			{
				if (string.IsNullOrEmpty(r.text)) continue;
				string[] lines = r.text.Split('\n');
				for (int i = 0; i < lines.Length; i++)
				{
					int width = lines[i].Sum(ch => ch > 0x1100 ? 2 : 1);
					int row = (int)((r.rect.y + r.rect.height / 2) / Screen.height * rows) - lines.Length / 2 + i;
					int col = (int)((r.rect.x + r.rect.width / 2) / Screen.width * cols) - width / 2;
					s.Append("\x1b[" + Math.Clamp(row + 1, 1, rows) + ";" + Math.Clamp(col + 1, 1, cols) + "H" + marks[(int)r.fontStyle] + lines[i] + "\x1b[0m");
				}
			}
			return s.ToString();
		}
	}
}
