// A plain stand-in for the Jypeli game library, written from the six games' own calls: stored
// data are XML files in a folder for each game under the user's local application data
// ($XDG_DATA_HOME on Linux, else ~/.local/share), and a score list really ranks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Jypeli
{
    public class DataStorage
    {
        readonly string folder;

        internal DataStorage(string gameName)
        {
            folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), gameName);
        }

        public bool Exists(string name) => File.Exists(Path.Combine(folder, name));

        public void Save<T>(T obj, string name)
        {
            Directory.CreateDirectory(folder);
            using (FileStream file = File.Create(Path.Combine(folder, name)))
                new DataContractSerializer(typeof(T)).WriteObject(file, obj);
        }

        /// <summary>The stored object, or the given one when nothing is stored under the name.</summary>
        public T Load<T>(T defaultObj, string name)
        {
            if (!Exists(name)) return defaultObj;
            using (FileStream file = File.OpenRead(Path.Combine(folder, name)))
                return (T)new DataContractSerializer(typeof(T)).ReadObject(file);
        }
    }

    /// <summary>A fixed number of names and scores, best first: higher unless reverse.</summary>
    [DataContract]
    public class ScoreList
    {
        [DataMember] List<string> names = new List<string>();
        [DataMember] List<double> scores = new List<double>();
        [DataMember] bool reverse;

        public ScoreList(int length, bool reverse, double defaultScore)
        {
            this.reverse = reverse;
            for (int i = 0; i < length; i++)
            {
                names.Add("-");
                scores.Add(defaultScore);
            }
        }

        bool Beats(double score, double other) => reverse ? score < other : score > other;

        /// <summary>A score makes the list when it beats the last one.</summary>
        internal bool Qualifies(double score) => Beats(score, scores[scores.Count - 1]);

        internal void Add(string name, double score)
        {
            int place = 0;
            while (!Beats(score, scores[place])) place++;
            names.Insert(place, name);
            scores.Insert(place, score);
            names.RemoveAt(names.Count - 1);
            scores.RemoveAt(scores.Count - 1);
        }

        public override string ToString()
        {
            return string.Join("\n", names.Select((name, i) => (i + 1) + ". " + name + " " + Game.Number(scores[i])));
        }
    }
}
