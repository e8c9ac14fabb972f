// Stand-in for the highscore server and the game-status server that the game reaches over socket.io:
// both on one port (the first argument, 3000 by default), keeping everything in memory.
const http = require('http');
const readline = require('readline');
const { Server } = require('socket.io');

const port = Number(process.argv[2] || 3000);
const server = http.createServer();
const io = new Server(server, { allowEIO3: true });
const entries = [];

function list() {
  return [...entries].sort((a, b) => b.score - a.score).map((entry, i) => ({ ...entry, position: i + 1 }));
}

io.on('connection', (socket) => {
  // Highscore
  socket.on('get', () => socket.emit('list', list()));
  socket.on('add', (text) => {
    entries.push(JSON.parse(text));
    socket.emit('ok');
    io.emit('update', entries.length);
  });
  socket.on('clear', () => {
    entries.length = 0;
    socket.emit('ok');
    io.emit('update', 0);
  });
  // Game status
  socket.on('ready', () => socket.emit('start'));
  socket.on('finished', () => socket.emit('end'));
});

// The operator ends a game by typing end.
readline.createInterface({ input: process.stdin }).on('line', (line) => {
  if (line.trim() === 'end') io.emit('end');
});

server.listen(port, '127.0.0.1', () => console.log('listening on ' + port));
