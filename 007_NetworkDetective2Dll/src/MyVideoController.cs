/*
 * One video controller.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyVideoController
    {
        public string name = "";
        public string caption = "";
    }
}
