// Stand-in for the Utage scenario engine: AdvEngine plays a scenario file from Resources/ with
// Utage's columns (Command, Arg1..Arg6, Text; "*Label" rows start a label). Commands: text rows,
// SendMessage, Jump, PauseScenario, EndScenario. Also the config, backlog, UI status and sound manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Utage
{
    /// <summary>A sound file of the scenario's assets.</summary>
    public interface AssetFile { }

    public class SoundManager
    {
        /// <summary>
        /// Only prints the file: no sound plays and the volume and fade time are ignored.
        /// </summary>
        public void PlayBgm(AssetFile file, float volume, float fadeTime) => Console.WriteLine("[bgm] play " + file);
        public void StopBgm(float fadeTime) => Console.WriteLine("[bgm] stop");
    }

    public class AdvParamManager
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool TrySetParameter(string name, object value)
        {
            values[name] = value;
            return true;
        }
    }

    public class AdvCommandSendMessage
    {
        public string Name { get; internal set; }
        public string Arg2 { get; internal set; }
        public string Arg3 { get; internal set; }
        public string Arg4 { get; internal set; }
        public string Arg5 { get; internal set; }
        public bool IsWait { get; set; } = true;
    }

    public class AdvConfig : MonoBehaviour
    {
        public float BgmVolume { get; set; }
        public float VoiceVolume { get; set; }
    }

    public class AdvUguiBacklogManager : MonoBehaviour
    {
        [SerializeField] Text text;

        internal void Open(IEnumerable<string> messages)
        {
            gameObject.SetActive(true);
            text.text = string.Join("\n", messages);
            Console.WriteLine("[backlog]\n" + text.text);
        }

        public void Close() => gameObject.SetActive(false);
    }

    /// <summary>
    /// The message window: shows the text row that waits, and a tap on it lets the scenario go on.
    /// </summary>
    public class AdvUiManager : MonoBehaviour
    {
        public enum UiStatus
        {
            Default,
            Backlog,
        }

        [SerializeField] AdvUguiBacklogManager backlogManager;
        [SerializeField] Text messageText;
        UiStatus status;
        internal AdvEngine engine;

        public UiStatus Status
        {
            get => status;
            set
            {
                status = value;
                if (status == UiStatus.Backlog) backlogManager.Open(engine.backlog);
            }
        }

        internal void ShowMessage(string message) => messageText.text = message;

        public void OnTapMessageWindow()
        {
            if (!engine.waitingTap || status != UiStatus.Default) return;
            engine.waitingTap = false;
            messageText.text = "";
        }
    }

    public class AdvEngine : MonoBehaviour
    {
        [SerializeField] string scenario = "Scenario";
        [SerializeField] GameObject messageTarget;
        [SerializeField] AdvUiManager uiManager;

        readonly List<string[]> rows = new List<string[]>();
        readonly Dictionary<string, int> labels = new Dictionary<string, int>();
        internal readonly List<string> backlog = new List<string>();
        internal bool waitingTap;
        AdvCommandSendMessage waitingCommand;
        int index = -1;
        int jumps;
        bool isPausing, isEnd = true;

        public AdvUiManager UiManager => uiManager;
        public SoundManager SoundManager { get; } = new SoundManager();
        public AdvParamManager Param { get; } = new AdvParamManager();
        public bool IsPausingScenario => isPausing;
        public bool IsEndScenario => isEnd;

        void Awake()
        {
            uiManager.engine = this;
            var lines = Resources.Load<TextAsset>(scenario).text.Replace("\r", "").Split('\n');
            foreach (var line in lines.Skip(1))
            {
                var cols = line.Split('\t');
                if (cols[0].StartsWith("*")) labels[cols[0].Substring(1)] = rows.Count;
                rows.Add(cols);
            }
        }

        public void JumpScenario(string label)
        {
            if (!labels.TryGetValue(label, out var row))
            {
                Debug.LogError("Not found scenario label: " + label);
                return;
            }
            index = row + 1;
            jumps++;
            isPausing = isEnd = waitingTap = false;
            waitingCommand = null;
            uiManager.ShowMessage("");
        }

        public void ResumeScenario() => isPausing = false;

        public void EndScenario()
        {
            isEnd = true;
            isPausing = waitingTap = false;
            waitingCommand = null;
            uiManager.ShowMessage("");
        }

        string col(string[] row, int i) => i < row.Length ? row[i] : "";

        void Update()
        {
            if (isEnd || isPausing || waitingTap) return;
            if (waitingCommand != null)
            {
                messageTarget.SendMessage("OnWait", waitingCommand);
                if (waitingCommand == null || waitingCommand.IsWait) return;
                waitingCommand = null;
            }
            for (int guard = 0; guard < 10000 && !isEnd && !isPausing && !waitingTap && waitingCommand == null; guard++)
            {
                if (index >= rows.Count || col(rows[index], 0).StartsWith("*"))
                {
                    EndScenario();
                    return;
                }
                var row = rows[index++];
                switch (col(row, 0))
                {
                    case "":
                        if (col(row, 7) == "") break;
                        var text = Regex.Replace(col(row, 7), "<param=([^>]*)>", m => Param.values.TryGetValue(m.Groups[1].Value, out var v) ? v.ToString() : "");
                        var message = col(row, 1) == "" ? text : $"{col(row, 1)}「{text}」";
                        backlog.Add(message);
                        Console.WriteLine("[text] " + message);
                        uiManager.ShowMessage(message);
                        waitingTap = true;
                        break;
                    case "SendMessage":
                        var command = new AdvCommandSendMessage { Name = col(row, 1), Arg2 = col(row, 2), Arg3 = col(row, 3), Arg4 = col(row, 4), Arg5 = col(row, 5) };
                        int before = jumps;
                        messageTarget.SendMessage("OnDoCommand", command);
                        messageTarget.SendMessage("OnWait", command);
                        if (before == jumps && !isEnd && command.IsWait) waitingCommand = command;
                        break;
                    case "Jump":
                        JumpScenario(col(row, 1));
                        break;
                    case "PauseScenario":
                        isPausing = true;
                        break;
                    case "EndScenario":
                        EndScenario();
                        break;
                    default:
                        Debug.Log("Unknown scenario command: " + col(row, 0));
                        break;
                }
            }
        }
    }
}
