using Oxford.Util.LitJson;
using System;
using System.IO;
using System.Text;

namespace Oxford.Util
{
    public class DebugLogWriter : TextWriter
    {
        public static event Action<string> onOut = (s) => {};
        public static event Action<string> onError = (s) => {};
        
        public static void PrepareEvents()
        {
            // Each writer keeps the handler list as it is now; handlers added to onOut or onError
            // later are not called, so subscribe first.
            var outWriter = new DebugLogWriter(onOut);
            var errorWriter = new DebugLogWriter(onError);

            Console.SetOut(outWriter);
            Console.SetError(errorWriter);
        }

        Action<string> onMessage;

        override public Encoding Encoding
        {
            get { return System.Text.Encoding.UTF8; }
        }

        private DebugLogWriter(Action<string> onMessage)
        {
            this.onMessage = onMessage;
        }

        public override void Write(string value)
        {
            base.Write(value);

            // Every forwarded message gets the "DLL: " prefix.
            onMessage("DLL: " + value);
        }

        public override void Write(object value)
        {
            onMessage("DLL: " + value);
        }
    }
}
