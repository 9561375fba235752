using System;

namespace Sample_PrintLabel
{
    /// <summary>
    /// The example: opens a label for a printer, lists its variables, fills the ones given as
    /// NAME=VALUE, prints the label and closes it.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Takes &lt;label file&gt; &lt;printer&gt; [NAME=VALUE ...]. Ends with OpenLabel's code when the label
        /// can't be opened, else with PrintOut's.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example <label file> <printer> [NAME=VALUE ...]");
                return LabelArtist.CYROVIA_ERR_PARAMETER;
            }

            var label = new LabelArtist();
            int ret = label.OpenLabel(args[0], args[1]);
            if (ret != LabelArtist.CYROVIA_SUCCESS)
            {
                Console.Error.WriteLine("OpenLabel failed: " + ret);
                return ret;
            }

            foreach (var item in label.NamedSubStrings)
            {
                Console.WriteLine(item.Name + "=" + item.Value);
            }
            for (int i = 2; i < args.Length; i++)
            {
                var pair = args[i].Split('=', 2);
                int setRet = label.SetNamedSubStringValue(pair[0], pair.Length > 1 ? pair[1] : "");
                if (setRet != LabelArtist.CYROVIA_SUCCESS)
                    Console.Error.WriteLine("SetNamedSubStringValue " + pair[0] + " failed: " + setRet);
            }

            ret = label.PrintOut();
            if (ret != LabelArtist.CYROVIA_SUCCESS)
                Console.Error.WriteLine("PrintOut failed: " + ret);
            label.CloseLabel();
            return ret;
        }
    }
}
