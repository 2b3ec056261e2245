/*
 * A single shared log: GetInstance returns the one instance created when the type loads, and every
 * read and write of the message list locks on that list.
 */
using System;
using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Message log shared by the whole process; each message holds the fields of FemMessageContent.
    /// </summary>
    public class FemTracing
    {
        private static readonly FemTracing instance = new FemTracing();

        private readonly List<Dictionary<FemMessageContent, object>> messages = new List<Dictionary<FemMessageContent, object>>();

        private FemTracing()
        {
        }

        public static FemTracing GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Returns an array copy taken under the lock, so later adds or a Clear do not change a
        /// result already read; the message dictionaries are shared with the log, not copied.
        /// </summary>
        public IReadOnlyList<Dictionary<FemMessageContent, object>> Messages
        {
            get
            {
                lock (messages)
                    return messages.ToArray();
            }
        }

        /// <summary>
        /// Time is the local clock at the moment of adding, and advice defaults to an empty string.
        /// </summary>
        public void Add(int code, FemMessageType type, string content, string advice = "")
        {
            lock (messages)
                messages.Add(new Dictionary<FemMessageContent, object>
                {
                    [FemMessageContent.Code] = code,
                    [FemMessageContent.Time] = DateTime.Now,
                    [FemMessageContent.Type] = type,
                    [FemMessageContent.Content] = content,
                    [FemMessageContent.Advice] = advice
                });
        }

        public void Clear()
        {
            lock (messages)
                messages.Clear();
        }
    }
}
