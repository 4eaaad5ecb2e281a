/*
 * A label that shows the text of its text id, with or without values to fill in.
 */
using System.Collections.Generic;

namespace Garvotor.Localization
{
    public interface ILabelLocalization
    {
        void Refresh();

        void Refresh(object replaceObj);

        void Refresh(Dictionary<string, object> replaceObjs);

        void Refresh(params object[] replaceObjs);

        void RefreshTemplate(Dictionary<string, object> replaceObjs);

        bool MissingTID { get; }

        string Tid { get; }
    }
}
