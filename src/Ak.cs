/*
 * The numeric overloads format their value with ToString and pass it on to d(string).
 */
using UnityEngine;

public class Ak {

public static void d(string msg) {
 
}

public static void d(uint msg) {
  d(msg.ToString());
}

public static void d(float msg) {
  d(msg.ToString());
}
}
