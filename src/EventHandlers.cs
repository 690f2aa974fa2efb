/*
 * Delegate types for events that pass their sender together with a single bool, float, string or
 * Type value.
 */
using System;

public delegate void BoolEventHandler(object sender, bool value);

public delegate void FloatEventHandler(object sender, float value);

public delegate void StringEventHandler(object sender, string value);

public delegate void TypeEventHandler(object sender, Type type);
