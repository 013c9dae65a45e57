/*
 * Runs CoreToken end to end from the command line. It builds a token from six arguments, prints
 * the plain text form and parses it back, then sets a pass key and checks the secure form, and
 * finally prints LanralinEncoder output for the user and version.
 */
namespace Lanralin.Core.Example {
    using System;

    /// <summary>
    /// builds a token from the arguments, writes it and reads it back
    /// </summary>
    public static class Program {
        public static int Main(string[] args) {
            if (args.Length < 6) {
                Console.WriteLine("usage: example SERVER USER CORE SOFTWARE VERSION MACHINE");
                return 1;
            }
            // Arguments go to the constructor in the usage order, and the expiry is one year after
            // local now.
            var tok = new CoreToken(args[0], args[1], args[2], args[3], args[4], args[5], DateTime.Now.AddYears(1));
            string text = tok.ToString(false);
            Console.WriteLine("token:  " + text);
            CoreToken back;
            if (CoreToken.TryParse(text, out back, false, false)) {
                Console.WriteLine("read:   server={0} user={1} software={2} version={3} core={4} machine={5} expires={6:yyyy-MM-dd HH:mm:ss}",
                    back.ServerId, back.UserId, back.Software, back.Version, back.CoreId, back.Machine, back.ExpiresAt);
            }
            // PassKey is static and is set here, before the secure round trip below.
            CoreToken.PassKey = "example-passkey";
            text = tok.ToString(true);
            Console.WriteLine("secure: " + text);
            bool accepted = CoreToken.TryParse(text, out back, true, true);
            // back is null when parsing fails, hence the guard.
            Console.WriteLine("secure check: accepted={0} valid={1}", accepted, back != null && back.Valid);
            Console.WriteLine("encoded user: " + LanralinEncoder.EncodeString(args[1]));
            Console.WriteLine("development version: " + LanralinEncoder.IsDevVer(args[4]));
            return 0;
        }
    }
}
