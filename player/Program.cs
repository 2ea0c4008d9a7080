using System;
using UnityEngine;

namespace Player
{
    // The start: does the host's part (the scene, the loop, typed commands) and no more.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("player: ready");
            return 0;
        }
    }
}
