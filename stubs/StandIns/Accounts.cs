// Part of the sign-in stand-ins: reads stubs/accounts.txt, copied beside the program.
using System;
using System.IO;
using System.Linq;

namespace L2.Business.Rest.Utils
{
    internal class Account
    {
        public string Password;
        public string Kek;
        public string L2UserName;

        /// <summary>
        /// The account of that user name that the service knows, or null.
        /// </summary>
        public static Account Find(string service, string userName)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt");
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 5 && !fields[0].StartsWith("#") && fields[0].Split(',').Contains(service) &&
                    string.Equals(fields[1], userName, StringComparison.OrdinalIgnoreCase))
                {
                    return new Account { Password = fields[2], Kek = fields[3], L2UserName = fields[4] };
                }
            }
            return null;
        }
    }
}
