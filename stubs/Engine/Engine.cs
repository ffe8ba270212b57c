// Stand-in for the game engine, a host these machines lack: its native objects and functions, the current
// campaign project slot, the scene manager and the mission terrain view. It is not rebuilt, only enough of it
// for the wrappers, the map view control, the examples and the tests to run; all it answers is computed from
// what it is given.
